/*
 * Three enum values with default numbering, so SearchResultsDeepLinking is 0.
 */
namespace RenleMex.BuyerApp.Droid.Activities
{
    public enum HomeActivityDeepLinkType
    {
        SearchResultsDeepLinking,
        Notification,
        SuspendedProxyNotification,
    }
}
