/*
 * Contract for vehicle search: facets, facet and range values, summary results, paged results and
 * saved searches. A first results page comes either from a sort option key plus a first-page
 * identifier, or from a search query with an optional page size. Later pages come from passing
 * back the previous SearchResults. Saved searches are exposed as a collection beside fetch, create
 * and delete calls. The last used sort option key and an animation flag are kept as settable
 * state.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Api.Requests.BuyerApi;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.ViewModels.Search;

namespace RenleMex.BuyerApp.Core.Services;

public interface ISearchService
{
	bool DisplayedSavedSearchesAnimation { get; set; }
	string LastUsedSortOptionKey { get; set; }
	SmartObservableCollection<SavedSearch> SavedSearches { get; }

	Task<SavedSearches> FetchSavedSearchesAsync();
	Task<Facets> FetchFacetsAsync();
	Task<FacetValues> FetchFacetValuesAsync(string name, SearchQuery searchQuery);
	Task<SearchResults> FetchFirstResultsPageAsync(string sortOptionKey, string firstPageIdentifier);
	Task<RangeFacetValues> FetchRangeFacetValuesAsync(string name, SearchQuery searchQuery);
	Task<SearchSummaryResults> FetchSummaryResultsAsync(SearchQuery searchQuery);
	Task<SearchResults> FetchFirstResultsPageAsync(SearchQuery searchQuery, int? pageSize = null);
	Task<SearchResults> FetchNextResultsPageAsync(SearchResults searchResults, CancellationToken cancellationToken = default);

	Task CreateSavedSearchAsync(string name, SearchQuery searchQuery, bool getPushNotifications);
	Task DeleteSavedSearchAsync(string id);
}
