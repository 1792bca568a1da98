namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    /// <summary>
    /// 0: completed
    /// 1: rejected
    /// 2: contact required
    /// 3: in progress
    /// 4: not started
    /// 5: unknown
    /// </summary>
    public enum ClaimTaskGroupCompletionStatus
    {
        /// <summary>
        /// The numeric values are explicit; Unknown catches any unrecognised status.
        /// </summary>
        Completed = 0,
        Rejected = 1,
        ContactRequired = 2,
        InProgress = 3,
        NotStarted = 4,
        Unknown = 5,
        Accepted = 6,
        Open = 7,
    }
}
