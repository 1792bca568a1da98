using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Api.Data.LiveOnlineApi.ConnectToSale
{
    /// <summary>
    /// The smallest step, in pence, by which a bid on the current lot must rise.
    /// </summary>
    public class BidScale : StatusMessage
    {
        [JsonProperty("lotMinBidIncrement")]
        public long LotMinBidIncrement { get; set; }
    }
}
