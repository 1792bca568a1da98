using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Api.Data.LiveOnlineApi.ConnectToSale
{
    /// <summary>
    /// Bidding on the lot now on sale. Amounts are in pence. CurrentBid is null until the first
    /// bid; the asking price is then the amount to bid.
    /// </summary>
    public class BiddingStatus : StatusMessage
    {
        [JsonProperty("lotId")]
        public long LotId { get; set; }

        [JsonProperty("lotStatus")]
        public LotStatus LotStatus { get; set; }

        [JsonProperty("isProvisional")]
        public bool IsProvisional { get; set; }

        [JsonProperty("reserveStatus")]
        public ReserveStatus ReserveStatus { get; set; }

        [JsonProperty("askingPrice")]
        public long? AskingPrice { get; set; }

        [JsonProperty("currentBid")]
        public CurrentBidInfo CurrentBid { get; set; }

        [JsonProperty("bidScale")]
        public BidScale BidScale { get; set; }
    }

    public class CurrentBidInfo
    {
        [JsonProperty("bidSource")]
        public BidSource BidSource { get; set; }

        [JsonProperty("amount")]
        public long Amount { get; set; }
    }
}
