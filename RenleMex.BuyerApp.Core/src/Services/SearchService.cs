/*
 * Wraps the API client for buyer search: saved searches, facets and their values, result
 * summaries, and paged vehicle results. A local SavedSearches collection is refilled on each
 * saved-search fetch and emptied when the user service raises LoggedOut. Deleting removes the
 * entry from that collection before the API call; if the call throws an ApiException, the entry is
 * put back at its name-sorted position and the exception is rethrown. The last chosen sort key is
 * kept in the injected settings store.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Api.Data;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Api.Requests.BuyerApi;
using RenleMex.BuyerApp.Core.ViewModels.Search;
using Plugin.Settings.Abstractions;
using ApiException = RenleMex.ApiClient.ApiException;
using ApiResponseException = RenleMex.ApiClient.ApiResponseException;
using IApiClient = RenleMex.ApiClient.IApiClient;

namespace RenleMex.BuyerApp.Core.Services
{
    public class SearchService : ISearchService
    {
        /// <summary>
        /// Settings key under which the last used sort option key is stored.
        /// </summary>
        private const string LastUsedSortOptionSettingsKey = "LastUsedSortOptionSettingsKey";

        private readonly IApiClient _apiClient;
        private readonly ISettings _settings;

        public SmartObservableCollection<SavedSearch> SavedSearches { get; } = new SmartObservableCollection<SavedSearch>();

        public SearchService(IApiClient apiClient, IUserService userService, ISettings settings)
        {
            this._apiClient = apiClient;
            this._settings = settings;

            // Empties the cached saved searches on logout.
            userService.LoggedOut += ClearCache;
        }

        public bool DisplayedSavedSearchesAnimation { get; set; }

        public string LastUsedSortOptionKey
        {
            // Returns an empty string when no sort option has been stored yet.
            get => _settings.GetValueOrDefault(LastUsedSortOptionSettingsKey, string.Empty);
            set => _settings.AddOrUpdateValue(LastUsedSortOptionSettingsKey, value);
        }

        public async Task<SavedSearches> FetchSavedSearchesAsync()
        {
            // Without ConfigureAwait(false), the continuation resumes on the captured context
            // before SavedSearches is reset.
            var response = await _apiClient.ExecuteAsync(new SavedSearchesRequest());
            
            // Replaces the whole local collection with the server's items, so entries deleted
            // elsewhere disappear here too.
            SavedSearches.Reset(response.DeserializedResponse.Items);
            
            return response.DeserializedResponse;
        }

        public async Task<Facets> FetchFacetsAsync()
        {
            var response = await _apiClient.ExecuteAsync(new FacetsRequest()).ConfigureAwait(false);

            return response.DeserializedResponse;
        }

        public async Task<FacetValues> FetchFacetValuesAsync(string facetKey, SearchQuery query)
        {
            // Drops this facet's own filter so the returned values are not narrowed by the facet's
            // current selection; every other active filter still applies.
            var queryFilters = query.FilterQuery.ToDictionary();
            queryFilters.Remove(facetKey);

            var response = await _apiClient.ExecuteAsync(new FacetValuesRequest(facetKey, queryFilters, query.AdditionalQuery)).ConfigureAwait(false);

            return response.DeserializedResponse;
        }

        public async Task<RangeFacetValues> FetchRangeFacetValuesAsync(string facetKey, SearchQuery query)
        {
            // Same exclusion as for plain facet values, applied to range facets.
            var queryFilters = query.FilterQuery.ToDictionary();
            queryFilters.Remove(facetKey);

            var response = await _apiClient.ExecuteAsync(new RangeFacetValuesRequest(facetKey, queryFilters, query.AdditionalQuery)).ConfigureAwait(false);

            return response.DeserializedResponse;
        }

        public async Task<SearchSummaryResults> FetchSummaryResultsAsync(SearchQuery query)
        {
            var response = await _apiClient.ExecuteAsync(new SearchSummaryResultsRequest(query.FilterQuery, query.AdditionalQuery)).ConfigureAwait(false);

            return response.DeserializedResponse;
        }

        public async Task<SearchResults> FetchFirstResultsPageAsync(SearchQuery query, int? pageSize = null)
        {
            var queryParams = query.AdditionalQuery.ToDictionary();
            
            // A given page size overrides any pageSize already in the additional query; for
            // example, 20 is sent as "20".
            if (pageSize.HasValue)
            {
                queryParams["pageSize"] = $"{pageSize.Value}";
            }

            var response = await _apiClient.ExecuteAsync(new SearchVehiclesRequest(query.FilterQuery, queryParams)).ConfigureAwait(false);

            return response.DeserializedResponse;
        }

        public async Task<SearchResults> FetchFirstResultsPageAsync(string url, string sortOptionKey)
        {
            var link = new RenleMex.ApiClient.Data.Link { Href = url };
            // The sort parameter is set only for a non-empty key; otherwise the URL's existing
            // query is sent as it stands.
            if (!string.IsNullOrEmpty(sortOptionKey))
            {
                link.SetQueryParameter("sort", sortOptionKey);
            }

            var response = await _apiClient.ExecuteAsync(new SearchVehiclesByLinkRequest(link)).ConfigureAwait(false);

            return response.DeserializedResponse;
        }

        public async Task<SearchResults> FetchNextResultsPageAsync(SearchResults currentResults, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Follows the next-page link carried by the current results; the token lets the caller
            // cancel the request.
            var response = await _apiClient.ExecuteAsync(new SearchVehiclesByLinkRequest(currentResults.GetNextPageLink()), cancellationToken).ConfigureAwait(false);

            return response.DeserializedResponse;
        }

        public async Task CreateSavedSearchAsync(string savedSearchName, SearchQuery query, bool receiveStockAlerts)
        {
            try
            {
                // The name is trimmed before sending, so surrounding spaces never reach the
                // server.
                await _apiClient.ExecuteAsync(new CreateSavedSearchRequest(savedSearchName.Trim(), receiveStockAlerts, query.FilterQuery, query.AdditionalQuery));
            }
            catch (ApiResponseException e)
            {
                // A 400 response whose error object reads "AlreadyExists" becomes
                // SearchNameAlreadyExistsException; every other API failure is rethrown unchanged.
                if (e.HttpResponse.StatusCode == System.Net.HttpStatusCode.BadRequest &&
                    e.ResponseObject?.Error == "AlreadyExists")
                {
                    throw new SearchNameAlreadyExistsException();
                }
                
                throw;
            }
        }

        public async Task DeleteSavedSearchAsync(string id)
        {
            // The local removal happens first, and the removed entry is kept so it can be restored
            // if the API call fails.
            var removedEntry = RemoveLocalElement(id);
            
            try
            {
                await _apiClient.ExecuteAsync(new DeleteSavedSearchesRequest(new[] { id }));
            }
            catch (ApiException e)
            {
                HandleDeleteSearchApiException(e, removedEntry);
            }
        }

        private void ClearCache(object sender, EventArgs e)
        {
            SavedSearches.Clear();
        }

        /// <summary>
        /// Puts the entry back into the collection, then rethrows so the caller still sees the
        /// failure.
        /// </summary>
        private void HandleDeleteSearchApiException(ApiException e, SavedSearch element)
        {
            RestoreElementInList(element);
            
            throw e;
        }

        private SavedSearch RemoveLocalElement(string id)
        {
            // Yields null when no saved search has this id.
            var element = SavedSearches.FirstOrDefault(search => search.Id == id);

            SavedSearches.Remove(element);

            return element;
        }

        private void RestoreElementInList(SavedSearch element)
        {
            // Skips restoring when the entry is missing (null) or is already present.
            if (SavedSearches.Contains(element) || element == null)
                return;
            
            // Finds the insertion index from a name-sorted copy of the list. For example, with
            // [Alpha, Cars], restoring Boats sorts to [Alpha, Boats, Cars], so it is inserted at
            // index 1.
            var list = SavedSearches.ToList();
            list.Add(element);
            list.Sort((left, right) => string.Compare(left.Name, right.Name));
            
            var i = list.IndexOf(element);
            
            SavedSearches.Insert(i, element);
        }
    }
}
