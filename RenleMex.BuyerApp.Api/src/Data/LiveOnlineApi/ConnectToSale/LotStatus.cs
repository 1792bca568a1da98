namespace RenleMex.BuyerApp.Api.Data.LiveOnlineApi.ConnectToSale
{
    /// <summary>
    ///     Represents the current state of a lot that has been lot faced
    ///     0: The lot is about to be sold (will become sold unless over ridden by the auctioneer)
    /// 1: The lot is about the be finalised once (call cannot be revoked by the auctioneer)
    /// 2: The lot has ben sold (based on a bid being placed and the auctioneer accepting the bid)
    /// 3: The lot is no lot sold (Auctioneer has deemed that the bid may be too low or in absence of bidding)
    /// 4: The lot has been withdrawn from the auction
    /// 5: The lot is available
    /// 6: The lot is about to go to sale
    /// 7: The lot has been skipped
    /// 8: Lot status not recognised/classified
    /// </summary>
    public enum LotStatus
    {
        /// <summary>
        /// Implicit values follow declaration order. GoingOnce and GoingTwice come before the final
        /// Sold or NotSold outcome.
        /// </summary>
        GoingOnce,
        GoingTwice,
        Sold,
        NotSold,
        Withdrawn,
        Available,
        OnSale,
        Skipped,
        Unknown,
        Advertising,
        About,
        Selling,
        Cancelled,
        NotStarted
    }
}
