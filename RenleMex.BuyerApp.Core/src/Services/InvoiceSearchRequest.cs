using System;
using System.Net.Http;
using System.Web;
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Requests;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Api.Extensions;
using RenleMex.BuyerApp.Api.Requests;
using RenleMex.BuyerApp.Core.ViewModels.Search;

namespace RenleMex.BuyerApp.Core.Services
{
    /// <summary>
    /// Fetches the first page of the buyer's invoices. It takes the app's SearchQuery, so it lives
    /// here rather than beside the other requests in the Api project.
    /// </summary>
    public class InvoiceSearchRequest : BuyerAppApiRequest<InvoiceResults>, IResolvableRequest
    {
        private const string SortQuery = "sort";
        private const string FreeTextQuery = "q";
        private readonly SearchQuery _query;
        private readonly string _sortOption;
        private readonly string _freeTextSearchQuery;

        /// <summary>
        /// The query's filters, such as Type=Sundry and Payment=Unpaid, are sent as they are when
        /// the link is set. sortOption and freeTextSearchQuery are sent only when given.
        /// </summary>
        public InvoiceSearchRequest(SearchQuery query, string sortOption = null, string freeTextSearchQuery = null)
        {
            _query = query;
            _sortOption = sortOption;
            _freeTextSearchQuery = freeTextSearchQuery;
            HttpRequest = new HttpRequestMessage { Method = HttpMethod.Get };
        }

        public string LinkKey => "searchinvoices";

        public string DiscoveryApiLinkKey => DiscoveryApiKeys.BuyerDiscoveryApiKey;

        public void SetLink(Link link)
        {
            link.Validate();
            var builder = new UriBuilder(link.Href);
            var query = HttpUtility.ParseQueryString(builder.Query);
            query.AddFilterQuery(_query?.FilterQuery);
            query.AddAdditionalQuery(_query?.AdditionalQuery);
            if (!string.IsNullOrEmpty(_sortOption))
            {
                query[SortQuery] = _sortOption;
            }
            if (!string.IsNullOrEmpty(_freeTextSearchQuery))
            {
                query[FreeTextQuery] = _freeTextSearchQuery;
            }
            builder.Query = query.ToString();
            HttpRequest.RequestUri = builder.Uri;
        }
    }
}
