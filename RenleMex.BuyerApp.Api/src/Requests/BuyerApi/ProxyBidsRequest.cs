/*
 * Builds a GET for the first page of a session's proxy bids. The constructor only stores the
 * session id, filters and sort, and it leaves the URI unset. SetLink adds them to the resolved
 * link's query, so SetLink must run before the request is sent.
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
    /// Fetches the first page of the buyer's proxy bids for a session, filtered and sorted.
    /// </summary>
    public class ProxyBidsRequest : BuyerAppApiRequest<ProxyBidsResults>, IResolvableRequest
    {
        private const string SessionIdQuery = "sessionId";
        private const string SortQuery = "sort";
        private readonly string _sessionId;
        private readonly Dictionary<string, List<string>> _filters;
        private readonly string _sortOption;

        /// <summary>
        /// filters and sortOption are optional; without a sort option the server's default order
        /// applies.
        /// </summary>
        public ProxyBidsRequest(string sessionId, Dictionary<string, List<string>> filters = null, string sortOption = null)
        {
            _sessionId = sessionId;
            _filters = filters;
            _sortOption = sortOption;
            HttpRequest = new HttpRequestMessage { Method = HttpMethod.Get };
        }

        public string LinkKey => "getproxybids";

        public string DiscoveryApiLinkKey => DiscoveryApiKeys.BuyerDiscoveryApiKey;

        public void SetLink(Link link)
        {
            link.Validate();
            var builder = new UriBuilder(link.Href);
            // Parsing keeps the link's own parameters. Setting a value through the indexer
            // replaces a parameter of the same name rather than adding a second one, so a link
            // ending ?sessionId=old becomes ?sessionId=S1.
            var query = HttpUtility.ParseQueryString(builder.Query);
            query[SessionIdQuery] = _sessionId;
            if (!string.IsNullOrEmpty(_sortOption))
            {
                // Skipped when null or empty, which leaves any sort the link already has.
                query[SortQuery] = _sortOption;
            }
            query.AddFilterQuery(_filters);
            builder.Query = query.ToString();
            HttpRequest.RequestUri = builder.Uri;
        }
    }
}
