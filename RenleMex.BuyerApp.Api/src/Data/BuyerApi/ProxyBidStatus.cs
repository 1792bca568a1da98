namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    /// <summary>
    /// 0: active
    /// 1: suspended
    /// 2: unknown
    /// </summary>
    public enum ProxyBidStatus
    {
        /// <summary>
        /// Unknown is the fallback for any proxy bid status that is not recognised.
        /// </summary>
        Active = 0,
        Suspended =1,
        Unknown = 2,
        Historic = 3,
    }
}
