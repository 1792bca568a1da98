using Android.Content;
using RenleMex.BuyerApp.Core.DeepLink;
using RenleMex.BuyerApp.Core.ViewModels.ProxyBids;
using RenleMex.BuyerApp.Core.Views.Navigation;
using RenleMex.BuyerApp.Droid.Activities;

namespace RenleMex.BuyerApp.Droid.DeepLink
{
    /// <summary>
    /// Opens the targets of links and notifications through HomeActivity's deep-link intents; a
    /// HomeActivity already in the task takes them in OnNewIntent.
    /// </summary>
    public class DeepLinkNavigator : IDeepLinkNavigator
    {
        public void NavigateToSearchResults(SearchResultsInput input)
        {
            Start(HomeActivity.CreateIntentForSearchResultsDeepLink(BuyerApp.Current, input));
        }

        public void NavigateToUpNext()
        {
            Start(HomeActivity.CreateIntentForNotification(BuyerApp.Current));
        }

        public void NavigateToSuspendedBid(ProxyBidsViewModel.Input input)
        {
            Start(HomeActivity.CreateIntentForSuspendedProxyNotification(BuyerApp.Current, input));
        }

        /// <summary>
        /// Started from the application, so NewTask is needed.
        /// </summary>
        private static void Start(Intent intent)
        {
            intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            BuyerApp.Current.StartActivity(intent);
        }
    }
}
