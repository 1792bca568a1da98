/*
 * Builds a GET for the search facet definitions; with no parameters of its own, SetLink uses the
 * link's address unchanged, including any query it carries.
 */
using System;
using System.Net.Http;
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Requests;
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    /// <summary>
    /// Fetches the facet definitions of the vehicle search.
    /// </summary>
    public class FacetsRequest : BuyerAppApiRequest<Facets>, IResolvableRequest
    {
        public FacetsRequest()
        {
            HttpRequest = new HttpRequestMessage { Method = HttpMethod.Get };
        }

        public string LinkKey => "getsearchfacets";

        public string DiscoveryApiLinkKey => DiscoveryApiKeys.BuyerDiscoveryApiKey;

        public void SetLink(Link link)
        {
            link.Validate();
            // Until this runs the message has no RequestUri, since the constructor sets only the
            // method.
            HttpRequest.RequestUri = new Uri(link.Href);
        }
    }
}
