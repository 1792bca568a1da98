namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    /// <summary>
    /// indicates if a user is currently winning, losing or has not bid on a sale
    /// 0: user has not bid
    /// 1: user is winning the sale
    /// 2: user exists but is losing the sale
    /// 3: unknown
    /// </summary>
    public enum UserBidStatus
    {
        /// <summary>
        /// The numeric values are explicit; Unknown, value 3, is the fallback.
        /// </summary>
        NoBids = 0,
        WithYou = 1,
        AgainstYou = 2,
        Unknown = 3,
    }
}
