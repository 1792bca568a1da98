/*
 * JSON model whose Icon property reads the "icon" field of a target response.
 */
using Com.Adobe.Marketing.Mobile;
using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Droid.Helpers
{
    public class TargetIconResponse
    {
        [JsonProperty("icon")]
        public string Icon { get; set; }
    }
}
