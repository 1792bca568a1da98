/*
 * Fetches claims lists and their next pages, the tasks for one claim, and the facets and filter
 * values used to narrow the list. Every call is cancellable and may return null.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Core.Services
{
    public interface IClaimsService
    {
        Task<ClaimsResults?> FetchClaimsListAsync(string endpoint, Dictionary<string, List<string>>? allFilters = null,
            CancellationToken cancellationToken = default);
        Task<ClaimsResults?> FetchClaimsListNextPageAsync(ClaimsResults results, CancellationToken cancellationToken = default);
        Task<ClaimTasksResponse?> FetchTasksForClaimAsync(string endpoint, CancellationToken cancellationToken = default);
        Task<FacetList?> FetchClaimFacetsAsync(CancellationToken cancellationToken = default);
        /// <summary>
        /// Loads the values for one filter key, given the filters already chosen.
        /// </summary>
        Task<FacetValues?> FetchClaimFiltersAsync(string endpoint, string key, Dictionary<string, List<string>> existingFilters, 
            CancellationToken cancellationToken = default);
    }
}
