/*
 * Builds a GET whose URI stays unset until SetLink copies the resolved link's address unchanged,
 * with no parameters added. The response is read as SaleCatalogues.
 */
using System;
using System.Net.Http;
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Requests;
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    /// <summary>
    /// Fetches today's and tomorrow's sale catalogues by branch.
    /// </summary>
    public class SaleCataloguesRequest : BuyerAppApiRequest<SaleCatalogues>, IResolvableRequest
    {
        /// <summary>
        /// The method is fixed here; only the address depends on the link.
        /// </summary>
        public SaleCataloguesRequest()
        {
            HttpRequest = new HttpRequestMessage { Method = HttpMethod.Get };
        }

        public string LinkKey => "getsalecatalogues";

        public string DiscoveryApiLinkKey => DiscoveryApiKeys.BuyerDiscoveryApiKey;

        public void SetLink(Link link)
        {
            link.Validate();
            HttpRequest.RequestUri = new Uri(link.Href);
        }
    }
}
