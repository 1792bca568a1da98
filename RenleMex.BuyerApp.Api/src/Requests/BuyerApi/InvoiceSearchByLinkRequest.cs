using System;
using System.Net.Http;
using RenleMex.ApiClient.Data;
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    /// <summary>
    /// Loads a page of invoices from a link the server returned, such as a next-page link. The link
    /// is complete as given.
    /// </summary>
    public class InvoiceSearchByLinkRequest : BuyerAppApiRequest<InvoiceResults>
    {
        public InvoiceSearchByLinkRequest(Link link)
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
