namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    /// <summary>
    /// Represents New Web Platform Sale Status to be received via WebSocket
    /// 0: sale has not started
    /// 1: sale has started
    /// 2: sale has ended
    /// 3: sale was deleted
    /// 4: sale status was not recognised
    /// </summary>
    public enum SaleCatalogueSaleStatus
    {
        /// <summary>
        /// Values arriving over the socket outside these four states map to Unknown.
        /// </summary>
        NotStarted = 0,
        Started = 1,
        Ended = 2,
        Deleted = 3,
        Unknown = 4,

    }
}
