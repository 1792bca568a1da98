/*
 * Builds a GET request for the values of one claims facet, in the same way as the bidding filter
 * request but without a tab. The session id, current facet and optional filters are kept until
 * SetLink merges them into the validated link's query.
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
    public class ClaimFiltersRequest : BuyerAppApiRequest<FacetValues>, IResolvableRequest
    {

        private const string SessionIdQuery = "sessionId";
        private const string CurrentFacetQuery = "currentFacet";
        private readonly Dictionary<string, List<string>> _filterQuery;
        private string _sessionId ;
        private string _currentFacet ;

        public ClaimFiltersRequest(string sessionId, string currentFacet, Dictionary<string, List<string>> filterQuery = null)
        {
            _sessionId = sessionId;
            _currentFacet = currentFacet;
            _filterQuery = filterQuery;
            HttpRequest = new HttpRequestMessage
            {
                Method = HttpMethod.Get
            };
        }

        public string LinkKey { get; } = "getclaimsfacets";

        public string DiscoveryApiLinkKey { get; } = "buyer";

        public void SetLink(Link link)
        {
            link.Validate();
            var builder = new UriBuilder(link.Href);
            // Parameters already present in the link survive, and sessionId and currentFacet
            // overwrite entries of the same name instead of being added a second time.
            var query = HttpUtility.ParseQueryString(builder.Query);
            query[SessionIdQuery] = _sessionId;
            query[CurrentFacetQuery] = _currentFacet;
            // A null filter dictionary, the constructor default, is passed through to
            // AddFilterQuery as is.
            query.AddFilterQuery(_filterQuery);
            builder.Query = query.ToString();
            HttpRequest.RequestUri = builder.Uri;
        }
    }
}
