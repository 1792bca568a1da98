namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    /// <summary>
    /// Represents sale channel.
    /// 0: traditional bid now
    /// 1: traditional buy now
    /// 2: e-auction
    /// 3: live online
    /// 4: physical
    /// 5: unknown
    /// </summary>
    public enum SaleChannel
    {
        /// <summary>
        /// The values are explicit; SearchResultsItem maps its raw saleChannel text to this enum.
        /// </summary>
        BidNow=0,
        BuyNow =1,
        EAuction=2,
        LiveOnline=3,
        Physical=4,
        Unknown=5,
        Online = 6,
        OnlineOnly = 7,
        OnlineLive = 8,
        InLive = 9,
        SaleNowBuyNowAndProxyBidding = 10,
        SaleNowProxyBiddingOnly = 11,
        Trade = 12,
        PhysicalAndOnline = 13,
        Simulcast = 14,
    }
}
