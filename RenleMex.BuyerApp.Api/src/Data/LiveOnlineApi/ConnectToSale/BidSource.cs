namespace RenleMex.BuyerApp.Api.Data.LiveOnlineApi.ConnectToSale
{
    /// <summary>
    ///     Represents a bid source
    ///     0: bid source originates from online bidding
    ///     1: bid source originates from you
    ///     2: bid source originates from the auction hall
    ///     3: bid source originates from an unknown source
    /// </summary>
    public enum BidSource
    {
        /// <summary>
        /// You marks bids that come from the current user, as opposed to other online bidders.
        /// </summary>
        Online = 0,
        You = 1,
        Hall = 2,
        Unknown = 3,
        None = 4
    }
}
