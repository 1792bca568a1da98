/*
 * Builds a GET for the purchases list's facets. The constructor leaves the URI unset, and SetLink
 * copies the resolved link's address unchanged with no query added, so SetLink must run before the
 * request is sent.
 */
using System;
using System.Net.Http;
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Requests;
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    /// <summary>
    /// Fetches the facets the purchases list can be filtered by.
    /// </summary>
    public class PurchasesFacetsRequest : BuyerAppApiRequest<FacetList>, IResolvableRequest
    {
        public PurchasesFacetsRequest()
        {
            HttpRequest = new HttpRequestMessage { Method = HttpMethod.Get };
        }

        public string LinkKey => "getsaleresultsfacets";

        public string DiscoveryApiLinkKey => DiscoveryApiKeys.BuyerDiscoveryApiKey;

        public void SetLink(Link link)
        {
            link.Validate();
            HttpRequest.RequestUri = new Uri(link.Href);
        }
    }
}
