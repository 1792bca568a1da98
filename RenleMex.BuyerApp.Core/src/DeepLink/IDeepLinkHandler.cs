/*
 * Decides whether an incoming URI is handled, handles it, and handles up-next and suspended-bid
 * notification responses.
 */
using System;

namespace RenleMex.BuyerApp.Core.DeepLink
{
    public interface IDeepLinkHandler
    {
        bool ShouldHandleUri(Uri uri);
        void HandleUrl(Uri uri);
        void HandleUpNextNotificationResponse();
        void HandleSuspendedBidNotificationResponse(string registration);
    }
}
