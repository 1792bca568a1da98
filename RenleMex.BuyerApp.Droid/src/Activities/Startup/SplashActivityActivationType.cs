/*
 * Three values with default numbering; Default is 0, the value of an unassigned field.
 */
namespace RenleMex.BuyerApp.Droid.Activities.Startup
{
    public enum SplashActivityActivationType
    {
        Default,
        UpNextNotification,
        SuspendedProxyBidNotification,
    }
}
