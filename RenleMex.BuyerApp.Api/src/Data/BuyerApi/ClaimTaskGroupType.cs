/*
 * Explicit numbers fix the integer value of each claim task group stage, so adding members after
 * Rejected at 6 leaves existing values unchanged.
 */
namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    /// <summary>
    /// 0: validation
    /// 1: investigation
    /// 2: resolution
    /// 3: completed
    /// 4: unknown
    /// </summary>
    public enum ClaimTaskGroupType
    {
        Validation = 0,
        Investigation = 1,
        Resolution = 2,
        Completed = 3,
        Unknown = 4,
        Decision = 5,
        Rejected = 6,
    }
}
