namespace RenleMex.BuyerApp.Api.Data.LiveOnlineApi.ConnectToSale
{
    /// <summary>
    ///     Represents the current state of the sale
    ///     0: closed; bidding or participation not possible
    /// 1: open; bidding or participation is allowed
    /// 2: paused; the auction has been temporarily suspended
    /// 3: abandoned; the auction has been abandoned
    /// 4: unknown state
    /// </summary>
    public enum SaleState
    {
        /// <summary>
        /// The numeric values are explicit; Unknown, value 4, is the fallback.
        /// </summary>
        Closed = 0,
        Open = 1,
        Paused = 2,
        Abandoned = 3,
        Unknown = 4,
        Joining = 5
    }
}
