/*
 * Builds a GET for one site's lead times and contact details. The constructor keeps the site name
 * and creates the message without an address. SetLink later builds the address from a Link, so
 * RequestUri stays unset until SetLink has run.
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
    /// Fetches a collection site's lead times, cancellation deadline and contact details.
    /// </summary>
    public class CollectionsLocationInfoRequest : BuyerAppApiRequest<LocationInfo>, IResolvableRequest
    {
        private const string LocationNameQuery = "locationName";
        private readonly string _locationName;

        public CollectionsLocationInfoRequest(string locationName)
        {
            _locationName = locationName;
            HttpRequest = new HttpRequestMessage { Method = HttpMethod.Get };
        }

        public string LinkKey => "getlocationinfo";

        public string DiscoveryApiLinkKey => DiscoveryApiKeys.BuyerDiscoveryApiKey;

        public void SetLink(Link link)
        {
            link.Validate();
            var builder = new UriBuilder(link.Href);
            var query = HttpUtility.ParseQueryString(builder.Query);
            // The indexer replaces any locationName already in the link's query rather than adding
            // a second one, so exactly one is sent.
            query[LocationNameQuery] = _locationName;
            builder.Query = query.ToString();
            HttpRequest.RequestUri = builder.Uri;
        }
    }
}
