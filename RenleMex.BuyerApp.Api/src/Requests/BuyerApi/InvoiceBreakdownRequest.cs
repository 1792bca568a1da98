/*
 * Builds a GET for one invoice's breakdown. SetLink fills the invoice id into the link's path and
 * sets the culture in its query, so the message has an address only after SetLink has run.
 */
using System;
using System.Net.Http;
using System.Web;
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Requests;
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    /// <summary>
    /// Fetches one invoice, its id filled into the link's "{invoiceId}", with its texts in the
    /// given culture.
    /// </summary>
    public class InvoiceBreakdownRequest : BuyerAppApiRequest<InvoiceBreakdown>, IResolvableRequest
    {
        private const string InvoiceIdPlaceholder = "{invoiceId}";
        private const string CultureQuery = "culture";
        private readonly string _invoiceId;
        private readonly string _culture;

        public InvoiceBreakdownRequest(string invoiceId, string culture)
        {
            _invoiceId = invoiceId;
            _culture = culture;
            HttpRequest = new HttpRequestMessage { Method = HttpMethod.Get };
        }

        public string LinkKey => "getinvoicebreakdown";

        public string DiscoveryApiLinkKey => DiscoveryApiKeys.BuyerDiscoveryApiKey;

        public void SetLink(Link link)
        {
            // The id goes in through the "{invoiceId}" placeholder, while the culture is a query
            // value: for example, culture=en-GB replaces any culture the link already carried.
            var builder = new UriBuilder(link.Replace(InvoiceIdPlaceholder, _invoiceId).Href);
            var query = HttpUtility.ParseQueryString(builder.Query);
            query[CultureQuery] = _culture;
            builder.Query = query.ToString();
            HttpRequest.RequestUri = builder.Uri;
        }
    }
}
