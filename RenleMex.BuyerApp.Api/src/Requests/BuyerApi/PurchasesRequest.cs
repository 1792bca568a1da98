/*
 * Builds the GET for the first page of the buyer's purchases. The constructor stores both
 * dictionaries and creates the message with no address. RequestUri stays unset until SetLink,
 * given the link found under LinkKey, merges the link's own query with the filters and then the
 * additional values.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Web;
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Requests;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Api.Extensions;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    /// <summary>
    /// Fetches the first page of the buyer's purchases (sale results) with the chosen filters.
    /// </summary>
    public class PurchasesRequest : BuyerAppApiRequest<Purchases>, IResolvableRequest
    {
        private readonly Dictionary<string, List<string>> _filterQuery;
        private readonly IReadOnlyDictionary<string, string> _additionalQuery;

        /// <summary>
        /// Both dictionaries may be null. The additional values carry sort and numberOfDays.
        /// </summary>
        public PurchasesRequest(Dictionary<string, List<string>> filterQuery, IReadOnlyDictionary<string, string> additionalQuery)
        {
            // Only the reference is kept, so changes made to the dictionary before SetLink runs
            // show up in the query.
            _filterQuery = filterQuery;
            _additionalQuery = additionalQuery;
            HttpRequest = new HttpRequestMessage { Method = HttpMethod.Get };
        }

        public string LinkKey => "getsaleresults";

        public string DiscoveryApiLinkKey => DiscoveryApiKeys.BuyerDiscoveryApiKey;

        public void SetLink(Link link)
        {
            link.Validate();
            var builder = new UriBuilder(link.Href);
            var query = HttpUtility.ParseQueryString(builder.Query);
            query.AddFilterQuery(_filterQuery);
            query.AddAdditionalQuery(_additionalQuery);
            // The parsed collection's ToString encodes the names and values again when it writes
            // the query back.
            builder.Query = query.ToString();
            HttpRequest.RequestUri = builder.Uri;
        }
    }
}
