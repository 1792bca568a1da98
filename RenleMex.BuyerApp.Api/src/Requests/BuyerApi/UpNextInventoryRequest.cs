using System;
using System.Net.Http;
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Requests;
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    /// <summary>
    /// Fetches the tracked lots in today's sales, with how many lots away each one is.
    /// </summary>
    public class UpNextInventoryRequest : BuyerAppApiRequest<Inventory>, IResolvableRequest
    {
        public UpNextInventoryRequest()
        {
            HttpRequest = new HttpRequestMessage { Method = HttpMethod.Get };
        }

        public string LinkKey => "getupnextinventory";

        public string DiscoveryApiLinkKey => DiscoveryApiKeys.BuyerDiscoveryApiKey;

        public void SetLink(Link link)
        {
            link.Validate();
            HttpRequest.RequestUri = new Uri(link.Href);
        }
    }
}
