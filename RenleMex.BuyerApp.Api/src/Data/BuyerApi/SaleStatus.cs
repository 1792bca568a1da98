/*
 * Sale lifecycle and publishing states with implicit values, so inserting a member shifts every
 * later integer, such as Unknown at 12.
 */
namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    public enum SaleStatus
    {
        NotStarted,
        Planned,
        Confirmed,
        StartingSoon,
        Preview,
        InProgress,
        PostSaleAdmin,
        Ended,
        BidSessionStarting,
        LiveOnlinePublished,
        LiveOnlineDirty,
        LiveOnlinePublishing,
        Unknown,
        RequestedExtensionOrProlongedPause
    }
}
