/*
 * Prepares a GET request that expects a Collections result. It has no RequestUri until SetLink
 * supplies one, and LinkKey and DiscoveryApiLinkKey name the bookinglist link under the buyer
 * discovery key.
 */
using System;
using System.Net.Http;
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Requests;
using RenleMex.BuyerApp.Api.Requests;

namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    public class CollectionsRequest : BuyerAppApiRequest<Collections>, IResolvableRequest
    {
        public CollectionsRequest()
        {
            HttpRequest = new HttpRequestMessage
            {
                Method = HttpMethod.Get,
            };
        }

        public string LinkKey => "bookinglist";

        public string DiscoveryApiLinkKey => DiscoveryApiKeys.BuyerDiscoveryApiKey;

        public void SetLink(Link link)
        {
            link.Validate();
            // Uri(string) throws on a relative or malformed Href.
            HttpRequest.RequestUri = new Uri(link.Href);
        }
    }
}
