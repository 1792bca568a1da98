namespace RenleMex.BuyerApp.Api.Data.LiveOnlineApi.ConnectToSale
{
    /// <summary>
    ///     Represents the type of warning the auctioneer has issued.
    ///     0: SkipOnce
    ///     1: SkipTwice
    ///     2: Skipped
    ///     3: WithdrawOnce
    ///     4: WithdrawTwice
    ///     5: Withdrawn
    ///     6: NotSoldOnce
    ///     7: NotSoldTwice
    ///     8: NotSold
    ///     9: Empty
    ///     10: Unknown
    /// </summary>
    public enum WarningType
    {
        /// <summary>
        /// Implicit values follow declaration order: Once, Twice, then the final state for each
        /// warning kind.
        /// </summary>
        SkipOnce,
        SkipTwice,
        Skipped,
        WithdrawOnce,
        WithdrawTwice,
        Withdrawn,
        NotSoldOnce,
        NotSoldTwice,
        NotSold,
        Empty,
        Unknown,
        LotSkipping,
        LotRestored,
        LotWithdrawing,
        WithdrawalCommitted,
        LotWithdrawalCancelled,
        SaleStatus
    }
}
