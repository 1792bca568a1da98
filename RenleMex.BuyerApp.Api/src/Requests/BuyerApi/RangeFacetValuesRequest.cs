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
    /// Asks for the buckets of one range facet, with their counts under the other filters chosen.
    /// </summary>
    public class RangeFacetValuesRequest : BuyerAppApiRequest<RangeFacetValues>, IResolvableRequest
    {
        private const string CurrentFacetQuery = "currentFacet";
        private readonly string _facetKey;
        private readonly IReadOnlyDictionary<string, IReadOnlyList<string>> _filterQuery;
        private readonly IReadOnlyDictionary<string, string> _additionalQuery;

        public RangeFacetValuesRequest(string facetKey, IReadOnlyDictionary<string, IReadOnlyList<string>> filterQuery, IReadOnlyDictionary<string, string> additionalQuery)
        {
            _facetKey = facetKey;
            _filterQuery = filterQuery;
            _additionalQuery = additionalQuery;
            HttpRequest = new HttpRequestMessage { Method = HttpMethod.Get };
        }

        public string LinkKey => "getsearchrangefacetvalues";

        public string DiscoveryApiLinkKey => DiscoveryApiKeys.BuyerDiscoveryApiKey;

        /// <summary>
        /// The filters go in one parameter per value, then the additional values, each replacing a
        /// parameter of the same name, then the facet asked about.
        /// </summary>
        public void SetLink(Link link)
        {
            link.Validate();
            var builder = new UriBuilder(link.Href);
            var query = HttpUtility.ParseQueryString(builder.Query);
            query.AddFilterQuery(_filterQuery);
            query.AddAdditionalQuery(_additionalQuery);
            query[CurrentFacetQuery] = _facetKey;
            builder.Query = query.ToString();
            HttpRequest.RequestUri = builder.Uri;
        }
    }
}
