using System;
using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    /// <summary>
    /// Bidding state of one lot for the signed-in buyer. Amounts are in whole currency units. The
    /// enum fields are read by member name (case-insensitive) or number.
    /// </summary>
    public class BiddingInfo
    {
        [JsonProperty("vrm")]
        public string Vrm { get; set; }

        [JsonProperty("userCanPlaceBid")]
        public bool UserCanPlaceBid { get; set; }

        [JsonProperty("biddingViewType")]
        public BiddingViewType BiddingViewType { get; set; }

        /// <summary>
        /// Null when the service sends no status.
        /// </summary>
        [JsonProperty("userBidStatus")]
        public UserBidStatus? UserBidStatus { get; set; }

        [JsonProperty("currencyCode")]
        public string CurrencyCode { get; set; }

        [JsonProperty("bidIncrement")]
        public decimal BidIncrement { get; set; }

        [JsonProperty("currentBidAmount")]
        public decimal CurrentBidAmount { get; set; }

        [JsonProperty("startingBidAmount")]
        public decimal StartingBidAmount { get; set; }

        /// <summary>
        /// Null when the lot cannot be bought now.
        /// </summary>
        [JsonProperty("buyNowPrice")]
        public decimal? BuyNowPrice { get; set; }

        /// <summary>
        /// The buyer's highest proxy amount on this lot; null when there is none.
        /// </summary>
        [JsonProperty("myMaxProxy")]
        public decimal? MyMaxProxy { get; set; }

        [JsonProperty("reserveMet")]
        public bool ReserveMet { get; set; }

        [JsonProperty("saleStatus")]
        public SaleStatus SaleStatus { get; set; }

        [JsonProperty("saleStartDate")]
        public DateTime? SaleStartDate { get; set; }

        [JsonProperty("lotStatus")]
        public LotStatus LotStatus { get; set; }
    }

    /// <summary>
    /// Answer to a bid, a buy now or a proxy bid. When the bid is refused, either the terms and
    /// conditions must be accepted first or ValidationError says why.
    /// </summary>
    public class BidResponse
    {
        [JsonProperty("isSuccess")]
        public bool IsSuccess { get; set; }

        [JsonProperty("isPartiallySuccessful")]
        public bool IsPartiallySuccessful { get; set; }

        [JsonProperty("biddingInfo")]
        public BiddingInfo BiddingInfo { get; set; }

        [JsonProperty("termsAndConditionsAcceptanceStatus")]
        public TermsAndConditionsStatus TermsAndConditionsAcceptanceStatus { get; set; }

        [JsonProperty("validationError")]
        public BidValidationError ValidationError { get; set; }
    }

    public class BidValidationError
    {
        [JsonProperty("reason")]
        public string Reason { get; set; }

        /// <summary>
        /// Extra detail for the reason; for a proxy bid that is too low, the minimum amount in
        /// pence.
        /// </summary>
        [JsonProperty("extra")]
        public decimal Extra { get; set; }
    }
}
