/*
 * Builds the live online "whoami" GET request for the current user. It is authorized either by an
 * explicit OAuth token or by the base request's own authorization.
 */
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.OAuth;
using RenleMex.ApiClient.Requests;
using RenleMex.BuyerApp.Api.Data.LiveOnlineApi;
using System;
using System.Net.Http;

namespace RenleMex.BuyerApp.Api.Requests.LiveOnlineApi
{
    public class LiveOnlineUserRequest : BuyerAppApiRequest<LiveOnlineUser>, IResolvableRequest
    {
        public LiveOnlineUserRequest(OAuthToken oauthToken = null)
        {
            HttpRequest = new HttpRequestMessage
            {
                Method = HttpMethod.Get
            };
            // An explicit token is written to the header here. The base therefore must not add
            // another header, and failures with that token do not fire the session-expired event.
            if (oauthToken != null)
            {
                HttpRequest.Headers.Authorization = oauthToken.AsAuthenticationHeaderValue();
                ShouldAddAuthorization = false; //as we have added the authorization header manually
                ShouldTriggerSessionExpiredEvent = false;
            }
            else
            {
                ShouldAddAuthorization = true;
            }

        }

        public string LinkKey => "whoami";

        public string DiscoveryApiLinkKey => "liveonline";

        public void SetLink(Link link)
        {
            link.Validate();
            HttpRequest.RequestUri = new Uri(link.Href);
        }
    }
}
