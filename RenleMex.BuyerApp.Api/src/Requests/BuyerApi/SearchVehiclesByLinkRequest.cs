using System;
using System.Net.Http;
using RenleMex.ApiClient.Data;
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    /// <summary>
    /// Loads search results from a link the server or the user handed out: a next page, a saved
    /// search, a sale's search or a deep link. The link is complete as given.
    /// </summary>
    public class SearchVehiclesByLinkRequest : BuyerAppApiRequest<SearchResults>
    {
        public SearchVehiclesByLinkRequest(Link link)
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
