using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Api.Data.LiveOnlineApi.ConnectToSale
{
    /// <summary>
    /// A bid sent on the sale socket: the lot and the amount in pence.
    /// </summary>
    public class BidDirective
    {
        [JsonProperty("lotId")]
        public long LotId { get; set; }

        [JsonProperty("amount")]
        public long Amount { get; set; }
    }
}
