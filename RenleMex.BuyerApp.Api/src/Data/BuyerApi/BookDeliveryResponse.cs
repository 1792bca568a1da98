using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    /// <summary>
    /// On success Result holds the booking reference; otherwise it holds the reason.
    /// </summary>
    public class BookDeliveryResponse
    {
        [JsonProperty("status")]
        public ListResponseStatus Status { get; set; }

        [JsonProperty("result")]
        public string Result { get; set; }
    }
}
