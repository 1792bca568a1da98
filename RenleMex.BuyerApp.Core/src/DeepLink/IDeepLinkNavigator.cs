/*
 * Navigation targets for deep links: search results, up next, and the proxy bids screen for a
 * suspended bid.
 */
using RenleMex.BuyerApp.Core.ViewModels.ProxyBids;
using RenleMex.BuyerApp.Core.Views.Navigation;

namespace RenleMex.BuyerApp.Core.DeepLink
{
    public interface IDeepLinkNavigator
    {
        void NavigateToSearchResults(SearchResultsInput input);
        void NavigateToUpNext();
        void NavigateToSuspendedBid(ProxyBidsViewModel.Input input);
    }
}
