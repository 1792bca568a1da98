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
    /// Asks how many vehicles the chosen filters find, without fetching them.
    /// </summary>
    public class SearchSummaryResultsRequest : BuyerAppApiRequest<SearchSummaryResults>, IResolvableRequest
    {
        private readonly IReadOnlyDictionary<string, IReadOnlyList<string>> _filterQuery;
        private readonly IReadOnlyDictionary<string, string> _additionalQuery;

        public SearchSummaryResultsRequest(IReadOnlyDictionary<string, IReadOnlyList<string>> filterQuery, IReadOnlyDictionary<string, string> additionalQuery)
        {
            _filterQuery = filterQuery;
            _additionalQuery = additionalQuery;
            HttpRequest = new HttpRequestMessage { Method = HttpMethod.Get };
        }

        public string LinkKey => "getsearchsummary";

        public string DiscoveryApiLinkKey => DiscoveryApiKeys.BuyerDiscoveryApiKey;

        /// <summary>
        /// The filters go in one parameter per value, then the additional values (such as sort, q
        /// and pageSize), each replacing a parameter of the same name.
        /// </summary>
        public void SetLink(Link link)
        {
            link.Validate();
            var builder = new UriBuilder(link.Href);
            var query = HttpUtility.ParseQueryString(builder.Query);
            query.AddFilterQuery(_filterQuery);
            query.AddAdditionalQuery(_additionalQuery);
            builder.Query = query.ToString();
            HttpRequest.RequestUri = builder.Uri;
        }
    }
}
