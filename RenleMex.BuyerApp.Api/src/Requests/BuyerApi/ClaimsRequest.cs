/*
 * Builds a GET request for a session's claims results, narrowed by filters. Both are stored at
 * construction. SetLink validates the link, merges the session id and filters into its existing
 * query, and sets the URI.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Web;
using RenleMex.ApiClient.Data;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Api.Extensions;
using RenleMex.ApiClient.Requests;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    public class ClaimsRequest : BuyerAppApiRequest<ClaimsResults>, IResolvableRequest
    {
        /// <summary>
        /// This key is spelled with a capital S, unlike the lowercase sessionId key in the facet
        /// filter requests.
        /// </summary>
        private const string SessionIdQuery = "SessionId";
        private readonly string _sessionId;
        private readonly Dictionary<string, List<string>> _filters;

        public ClaimsRequest(string sessionId, Dictionary<string, List<string>> filters)
        {
            _sessionId = sessionId;
            _filters = filters;
            HttpRequest = new HttpRequestMessage
            {
                Method = HttpMethod.Get
            };
        }

        /// <inheritdoc />
        public string LinkKey { get; } = "getclaims";

        /// <inheritdoc />
        public string DiscoveryApiLinkKey { get; } = "buyer";

        /// <inheritdoc />
        public void SetLink(Link link)
        {
            link.Validate();
            var builder = new UriBuilder(link.Href);
            var query = HttpUtility.ParseQueryString(builder.Query);
            query[SessionIdQuery] = _sessionId;
            // The filters are added after the session id, and ToString URL-encodes the result
            // before it replaces the builder's query.
            query.AddFilterQuery(_filters);
            builder.Query = query.ToString();
            HttpRequest.RequestUri = builder.Uri;
        }
    }
}
