/*
 * Turns incoming links and notification taps into navigation calls. Only a URI whose absolute path
 * is the saved-search path is acted on. For that URI, its query string is appended to the
 * configured search-results URL and sent on as a saved-search input with sort options shown.
 * Up-next and suspended-bid notification responses navigate straight away without any checks.
 */
using System;
using RenleMex.BuyerApp.Core.Configuration;
using RenleMex.BuyerApp.Core.ViewModels.ProxyBids;
using RenleMex.BuyerApp.Core.Views.Navigation;

namespace RenleMex.BuyerApp.Core.DeepLink
{

    public class DeepLinkHandler : IDeepLinkHandler
    {
        const string SavedSearchPath = "/deeplink/search";

        IDeepLinkNavigator _deepLinkNavigator;
        IAppConfiguration _appConfiguration;

        public DeepLinkHandler(IDeepLinkNavigator deepLinkNavigator, IAppConfiguration appConfiguration)
        {
            _deepLinkNavigator = deepLinkNavigator;
            _appConfiguration = appConfiguration;
        }

        public void HandleUrl(Uri uri)
        {
            // Other URIs are silently ignored, so callers can use ShouldHandleUri beforehand to
            // tell whether anything will happen.
            if (IsSavedSearchUri(uri))
            {
                // Uri.Query already includes the leading '?', so "/deeplink/search?make=x" yields
                // the configured URL followed by "?make=x".
                var url = _appConfiguration.DeepLinkSearchResultsUrl + uri.Query;
                _deepLinkNavigator.NavigateToSearchResults(
                    new SearchResultsInput(
                        url,
                        isSavedSearchUrl: true,
                        analyticsScreenName: "Search_results",
                        analyticsParameters: null,
                        shouldDisplaySortOptions: true));
            }
        }

        public bool ShouldHandleUri(Uri uri)
        {
            return IsSavedSearchUri(uri);
        }

        public void HandleUpNextNotificationResponse()
        {
            _deepLinkNavigator.NavigateToUpNext();
        }

        public void HandleSuspendedBidNotificationResponse(string suspendedBidVrm)
        {
            _deepLinkNavigator.NavigateToSuspendedBid(new ProxyBidsViewModel.Input
            {
                SuspendedBidVrm = suspendedBidVrm
            });
        }

        bool IsSavedSearchUri(Uri uri)
        {
            // The comparison is exact and case-sensitive, and scheme, host and query are ignored,
            // so "/deeplink/search/" with a trailing slash does not match.
            return uri.AbsolutePath == SavedSearchPath;
        }
    }
}
