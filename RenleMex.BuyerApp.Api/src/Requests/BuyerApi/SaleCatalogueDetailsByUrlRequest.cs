/*
 * Turns a raw URL string into a ready GET. The string is wrapped in a Link so that it goes through
 * the same Validate call as resolved links before it becomes the URI.
 */
using System;
using System.Net.Http;
using RenleMex.ApiClient.Data;
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    /// <summary>
    /// Loads the sales of one catalogue from its saleCatalogueDetailUrl.
    /// </summary>
    public class SaleCatalogueDetailsByUrlRequest : BuyerAppApiRequest<SaleCatalogueDetails>
    {
        public SaleCatalogueDetailsByUrlRequest(string url)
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
