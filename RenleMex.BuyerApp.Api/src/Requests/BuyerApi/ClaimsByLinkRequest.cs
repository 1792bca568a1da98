/*
 * Builds a GET request for claims from a link the caller already holds. The link is validated and
 * set as the URI at construction, so the request has no link key.
 */
using System;
using System.Net.Http;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.ApiClient.Data;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    public class ClaimsByLinkRequest : BuyerAppApiRequest<ClaimsResults>
    {
        public ClaimsByLinkRequest(Link link)
        {
            link.Validate();
            HttpRequest = new HttpRequestMessage
            {
                Method = HttpMethod.Get,
                RequestUri = new Uri(link.Href)
            };
        }
    }
}
