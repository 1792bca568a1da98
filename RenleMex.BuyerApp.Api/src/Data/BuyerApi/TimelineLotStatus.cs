namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    /// <summary>
    /// Represent lot timeline position
    ///
    /// 0: now
    /// 1: near
    /// 2: far
    /// 3: finished
    /// 4: unknown
    /// </summary>
    public enum TimelineLotStatus
    {
        /// <summary>
        /// Implicit values follow declaration order, which matches the numbering in the summary
        /// above.
        /// </summary>
        Now,
        Near,
        Far,
        Finished,
        Unknown,
        Withdrawn,
        Sold,
        Next,
        Future,
    }
}
