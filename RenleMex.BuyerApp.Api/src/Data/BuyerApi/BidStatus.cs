namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    /// <summary>
    /// Represents state of a bid
    /// 0: bid is active
    /// 1: bid is unsuccessful
    /// 2: status was not recognised
    /// </summary>
    public enum BidStatus
    {
        /// <summary>
        /// Unknown is the fallback for any status value that is not recognised.
        /// </summary>
        Active = 0,
        Unsuccessful = 1,
        Unknown = 2,
        AdminAccepted = 3,
        AdminRejected = 4,
    }
}
