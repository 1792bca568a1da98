/*
 * Builds a GET request for buyer summary data fixed to a 365-day window. It is authorized either
 * by an OAuth token the caller passes in or by the base request.
 */
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.OAuth;
using RenleMex.ApiClient.Requests;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using System;
using System.Net.Http;
using System.Web;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    public class ApiSummaryRequest : BuyerAppApiRequest<ApiSummary>, IResolvableRequest
    {
        private const string NumberOfDaysQuery = "numberOfDays";
        private const string NumberOfDays = "365";

        public ApiSummaryRequest(OAuthToken oauthToken = null)
        {
            HttpRequest = new HttpRequestMessage { Method = HttpMethod.Get };
            // With a token, the header is set here, and the base neither adds its own header nor
            // raises the session-expired event. Without a token, ShouldAddAuthorization is
            // switched on.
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

        public string LinkKey => "getsummarydata";

        public string DiscoveryApiLinkKey => "buyer";

        public void SetLink(Link link)
        {
            link.Validate();
            var uriBuilder = new UriBuilder(link.Href);

            var queryParams = HttpUtility.ParseQueryString(uriBuilder.Query);

            // The indexer replaces any numberOfDays already in the link's query rather than adding
            // a second one, so ?numberOfDays=30 becomes ?numberOfDays=365.
            queryParams[NumberOfDaysQuery] = NumberOfDays;

            uriBuilder.Query = queryParams.ToString();

            HttpRequest.RequestUri = uriBuilder.Uri;
        }
    }
}
