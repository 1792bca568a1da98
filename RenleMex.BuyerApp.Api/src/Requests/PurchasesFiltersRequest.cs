/*
 * Builds a GET request for sale-result facet values. SetLink keeps the link's existing query, then
 * sets the current facet, any facet filters and the day range before storing the URI.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Web;
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Requests;
using RenleMex.BuyerApp.Api.Extensions;

namespace RenleMex.BuyerApp.Api.Requests
{
    public class PurchasesFiltersRequest : BuyerAppApiRequest<FacetValues>, IResolvableRequest
    {
        private const string CurrentFacetQuery = "currentFacet";
        private const string SelectedDateRange = "numberOfDays";
        private readonly Dictionary<string, List<string>> _filterQuery;
        private string _currentFacet;
        private string _numberOfDays;

        public PurchasesFiltersRequest(string currentFacet, string numberOfDays, Dictionary<string, List<string>> filterQuery = null)
        {
            _currentFacet = currentFacet;
            _numberOfDays = numberOfDays;
            _filterQuery = filterQuery;
            HttpRequest = new HttpRequestMessage { Method = HttpMethod.Get };
        }

        public string LinkKey => "getsaleresultsfacetvalues";

        public string DiscoveryApiLinkKey => "buyer";

        public void SetLink(Link link)
        {
            link.Validate();

            var uriBuilder = new UriBuilder(link.Href);

            var queryParams = HttpUtility.ParseQueryString(uriBuilder.Query);

            // The indexer replaces any currentFacet value already in the link, so the request
            // carries exactly one currentFacet.
            queryParams[CurrentFacetQuery] = _currentFacet;

            // A null filter dictionary is passed through to the extension as it is.
            queryParams.AddFilterQuery(_filterQuery != null ? _filterQuery : null);

            queryParams[SelectedDateRange] = _numberOfDays ?? null;

            // ToString on the collection from ParseQueryString URL-encodes its values, so a facet
            // value such as "a b" is sent encoded.
            uriBuilder.Query = queryParams.ToString();

            HttpRequest.RequestUri = uriBuilder.Uri;
        }
    }
}
