/*
 * Builds a GET whose culture is stored at construction and added as the "culture" query parameter
 * when SetLink receives the link.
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
    /// Fetches the texts the app shows beside invoices, in the given culture, such as "en-GB".
    /// </summary>
    public class AppCommunicationsRequest : BuyerAppApiRequest<AppCommunications>, IResolvableRequest
    {
        private const string CultureQuery = "culture";
        private readonly string _culture;

        public AppCommunicationsRequest(string culture)
        {
            _culture = culture;
            HttpRequest = new HttpRequestMessage { Method = HttpMethod.Get };
        }

        public string LinkKey => "getappcommunications";

        public string DiscoveryApiLinkKey => DiscoveryApiKeys.BuyerDiscoveryApiKey;

        public void SetLink(Link link)
        {
            link.Validate();
            // UriBuilder keeps the scheme, host and path of Href. Only the query is rebuilt, so
            // the link's own parameters stay beside culture.
            var builder = new UriBuilder(link.Href);
            var query = HttpUtility.ParseQueryString(builder.Query);
            // Setting by indexer overwrites a culture the link already carries instead of adding a
            // second one.
            query[CultureQuery] = _culture;
            builder.Query = query.ToString();
            HttpRequest.RequestUri = builder.Uri;
        }
    }
}
