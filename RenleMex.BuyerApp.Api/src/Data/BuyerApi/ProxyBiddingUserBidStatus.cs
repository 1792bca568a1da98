namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    /// <summary>
    /// Represents your bidding status on an Online Proxy Bidding sale
    /// 0: no bid
    /// 1: one of your bid is active
    /// 2: status was not recognised
    /// </summary>
    public enum ProxyBiddingUserBidStatus
    {
        /// <summary>
        /// Only no bid and an active bid are distinguished; anything else maps to Unknown.
        /// </summary>
        NoBid = 0,
        BidActive = 1,
        Unknown = 2,
    }
}
