/*
 * Builds a GET with no parameters of its own. The constructor sets only the method, and SetLink
 * copies the resolved link's address unchanged, which must happen before the request is sent.
 */
using System;
using System.Net.Http;
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Requests;
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    /// <summary>
    /// Fetches the signed-in buyer's saved searches.
    /// </summary>
    public class SavedSearchesRequest : BuyerAppApiRequest<SavedSearches>, IResolvableRequest
    {
        public SavedSearchesRequest()
        {
            HttpRequest = new HttpRequestMessage { Method = HttpMethod.Get };
        }

        public string LinkKey => "getsavedsearches";

        public string DiscoveryApiLinkKey => DiscoveryApiKeys.BuyerDiscoveryApiKey;

        public void SetLink(Link link)
        {
            link.Validate();
            HttpRequest.RequestUri = new Uri(link.Href);
        }
    }
}
