namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    /// <summary>
    /// Represents lot bidding state
    /// 0: lot only supports Buy Now
    /// 1: lot only supports Bid Now
    /// 2: lot supports both Bid Now and Buy Now
    /// </summary>
    public enum BiddingViewType
    {
        /// <summary>
        /// Unknown, value 3, is not listed in the summary above.
        /// </summary>
        BuyNowOnly = 0,
        BidNowOnly = 1,
        BidNowBuyNow = 2,
        Unknown = 3,
    }
}
