/*
 * Builds a GET request for the facets available on claims. Once SetLink is called, the link's href
 * becomes the URI as given, with no query added; until then the request has no URI.
 */
using System;
using System.Net.Http;
using RenleMex.ApiClient.Data;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.ApiClient.Requests;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    public class ClaimFacetsRequest : BuyerAppApiRequest<FacetList>, IResolvableRequest
    {
        public ClaimFacetsRequest()
        {
            HttpRequest = new HttpRequestMessage
            {
                Method = HttpMethod.Get
            };
        }

        public string LinkKey { get; } = "getclaimsavailablefacets";
        public string DiscoveryApiLinkKey { get; } = "buyer";

        public void SetLink(Link link)
        {
            HttpRequest.RequestUri = new Uri(link.Href);
        }
    }
}
