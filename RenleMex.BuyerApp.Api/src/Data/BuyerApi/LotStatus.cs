namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    /// <summary>
    /// No explicit values are set, so the numbers follow declaration order; inserting a member
    /// renumbers every member after it.
    /// </summary>
    public enum LotStatus
    {
        /// <summary>
        /// Lot is available
        /// </summary>
        Available,

        /// <summary>
        /// Lot is in phase transition
        /// </summary>
        InPhaseTransition,

        /// <summary>
        /// Lot is suspended
        /// </summary>
        Suspended,

        /// <summary>
        /// Lot is sold
        /// </summary>
        Sold,

        /// <summary>
        /// Lot is not available
        /// </summary>
        NotAvailable,

        /// <summary>
        /// Lot is live online
        /// </summary>
        LiveOnline,

        /// <summary>
        /// Lot is not sold
        /// </summary>
        NotSold,

        /// <summary>
        /// Lot has been withdrawn
        /// </summary>
        Withdrawn,

        /// <summary>
        /// Lot has been provisionally sold
        /// </summary>
        ProvisionallySold,

        /// <summary>
        /// Lot has been live on line skipped
        /// </summary>
        LiveOnlineSkipped,

        /// <summary>
        /// Lot is not specified
        /// </summary>
        NotSpecified
    }
}
