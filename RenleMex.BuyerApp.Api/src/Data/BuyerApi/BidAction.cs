namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    /// <summary>
    /// 0: your place a bid is accepted by the service
    /// 1: your buy now is accepted by the service
    /// </summary>
    public enum BidAction
    {
        /// <summary>
        /// The numeric values are explicit, so keep them fixed if they are stored or sent.
        /// </summary>
        PlaceBid = 0,
        BuyNow = 1,
    }
}
