/*
 * Builds a GET request for the values of one bidding facet. The tab, session id, current facet and
 * optional filters are stored at construction. SetLink later merges them into the query of the
 * validated link and sets the resulting URI.
 */
using System;
using System.Collections.Generic;
using System.Web;
using RenleMex.ApiClient.Data;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Api.Extensions;
using RenleMex.ApiClient.Requests;
using System.Net.Http;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    public class BidFiltersRequest : BuyerAppApiRequest<FacetValues>, IResolvableRequest
    {
        private const string SessionIdQuery = "sessionId";
        private const string CurrentFacetQuery = "currentFacet";
        /// <summary>
        /// Optional; it is null when the caller passes no filters, and it is handed unchanged to
        /// AddFilterQuery.
        /// </summary>
        private readonly Dictionary<string, List<string>> _filterQuery;
        private string _sessionId ;
        private string _currentFacet ;
        private string _tab;

        public BidFiltersRequest(string tab, string sessionId, string currentFacet, Dictionary<string, List<string>> filterQuery = null)
        {
            _sessionId = sessionId;
            _currentFacet = currentFacet;
            _filterQuery = filterQuery;
            _tab = tab;
            HttpRequest = new HttpRequestMessage
            {
                Method = HttpMethod.Get
            };
        }

        public string LinkKey { get; } = "getbiddingfacet";

        public string DiscoveryApiLinkKey { get; } = "buyer";

        public void SetLink(Link link)
        {
            link.Validate();
            var builder = new UriBuilder(link.Href);
            var query = HttpUtility.ParseQueryString(builder.Query);
            query[SessionIdQuery] = _sessionId;
            query[CurrentFacetQuery] = _currentFacet;
            query["tab"] = _tab;
            // Filters are added after the three fixed keys, on top of whatever the link's own
            // query already held; ToString then URL-encodes the whole collection for the builder.
            query.AddFilterQuery(_filterQuery);
            builder.Query = query.ToString();
            HttpRequest.RequestUri = builder.Uri;
        }
    }
}
