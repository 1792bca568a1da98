using RenleMex.BuyerApp.Api.Requests.LiveOnlineApi;
using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Api.Data.LiveOnlineApi.ConnectToSale
{
    /// <summary>
    /// The sale's video stream has changed to the one described.
    /// </summary>
    public class RefreshVideoContentStatus : StatusMessage
    {
        [JsonProperty("videoInformation")]
        public LiveOnlineVideInformation VideoInformation { get; set; }
    }
}
