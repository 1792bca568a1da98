namespace RenleMex.BuyerApp.Api.Data.LiveOnlineApi.ConnectToSale
{
    /// <summary>
    ///     Represent a vendor cue code.
    ///     0: Message
    ///     1: NoSale
    ///     2: Skip
    ///     3: Provisional
    ///     4: Sell
    ///     5: AuctioneerDiscretion
    ///     6: Unknown vendor cue code
    /// </summary>
    public enum VendorCueCode
    {
        /// <summary>
        /// Values are explicit; Unknown, value 6, is the fallback for unrecognised cue codes.
        /// </summary>
        Message = 0,
        NoSale = 1,
        Skip = 2,
        Provisional = 3,
        Sell = 4,
        AuctioneerDiscretion = 5,
        Unknown = 6
    }
}
