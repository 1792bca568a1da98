/*
 * Builds a GET whose response is read as Inventory. Nothing is stored at construction, so SetLink
 * only copies the resolved link's address into the request, and this must happen before the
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
    /// Fetches the vehicles the buyer tracks.
    /// </summary>
    public class TrackedInventoryRequest : BuyerAppApiRequest<Inventory>, IResolvableRequest
    {
        public TrackedInventoryRequest()
        {
            HttpRequest = new HttpRequestMessage { Method = HttpMethod.Get };
        }

        public string LinkKey => "gettrackedinventory";

        public string DiscoveryApiLinkKey => DiscoveryApiKeys.BuyerDiscoveryApiKey;

        public void SetLink(Link link)
        {
            link.Validate();
            HttpRequest.RequestUri = new Uri(link.Href);
        }
    }
}
