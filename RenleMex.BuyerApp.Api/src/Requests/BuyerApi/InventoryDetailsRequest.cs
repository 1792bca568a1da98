using System;
using System.Net.Http;
using RenleMex.ApiClient.Data;
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    /// <summary>
    /// Loads a vehicle's details from the address a search result or list item gave (its
    /// detailsUrl).
    /// </summary>
    public class InventoryDetailsRequest : BuyerAppApiRequest<InventoryDetails>
    {
        public InventoryDetailsRequest(string url)
        {
            var link = new Link { Href = url };
            link.Validate();
            HttpRequest = new HttpRequestMessage
            {
                Method = HttpMethod.Get,
                RequestUri = new Uri(link.Href)
            };
        }
    }
}
