/*
 * Retrieves claims data through the injected API client: paged claim lists, the tasks of one
 * claim, the facet list and the filter values for a facet. Each method wraps its arguments in one
 * request object, awaits ExecuteAsync with the caller's cancellation token and returns only the
 * deserialized response. Paging works by link: a later page is requested from the link carried by
 * the previous page's results.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Api.Requests.BuyerApi;
using RenleMex.BuyerApp.Core.Extensions;

namespace RenleMex.BuyerApp.Core.Services
{
    public class ClaimsService : IClaimsService
    {
        private const string InvalidCASNumberExceptionBody = "InvalidCasAccountNumber";

        private readonly IApiClient _apiClient;

        public ClaimsService(IApiClient apiClient)
        {
            _apiClient = apiClient;
        }

        public async Task<ClaimsResults> FetchClaimsListAsync(string sessionId, Dictionary<string, List<string>> filters = null, CancellationToken cancellationToken = default)
        {
            var results = await _apiClient
                .ExecuteAsync(new ClaimsRequest(sessionId, filters), cancellationToken: cancellationToken)
                .ConfigureAwait(false);

            return results.DeserializedResponse;
        }

        /// <summary>
        /// Only the previous page's next-page link is used, and the original session and filters
        /// are not sent again.
        /// </summary>
        public async Task<ClaimsResults> FetchClaimsListNextPageAsync(ClaimsResults claims, CancellationToken cancellationToken = default)
        {
            var results = await _apiClient
                .ExecuteAsync(new ClaimsByLinkRequest(claims.GetNextPageLink()), cancellationToken: cancellationToken)
                .ConfigureAwait(false);

            return results.DeserializedResponse;
        }

        public async Task<ClaimTasksResponse> FetchTasksForClaimAsync(string claimId, CancellationToken cancellationToken = default)
        {
            var results = await _apiClient
                .ExecuteAsync(new ClaimTasksRequest(claimId), cancellationToken: cancellationToken)
                .ConfigureAwait(false);

            return results.DeserializedResponse;
        }

        public async Task<FacetList> FetchClaimFacetsAsync(CancellationToken cancellationToken = default)
        {
            var results = await _apiClient
                .ExecuteAsync(new ClaimFacetsRequest(), cancellationToken: cancellationToken)
                .ConfigureAwait(false);

            return results.DeserializedResponse;
        }

        /// <summary>
        /// Sends the session, the facet whose values are wanted and the filters already applied in
        /// one request. Unlike the filters parameter of FetchClaimsListAsync, appliedFilters has no
        /// null default, so callers must pass it explicitly.
        /// </summary>
        public async Task<FacetValues> FetchClaimFiltersAsync(string sessionId, string currentFacet, Dictionary<string, List<string>> appliedFilters, CancellationToken cancellationToken = default)
        {
            var results = await _apiClient
                .ExecuteAsync(new ClaimFiltersRequest(sessionId, currentFacet, appliedFilters), cancellationToken: cancellationToken)
                .ConfigureAwait(false);

            return results.DeserializedResponse;
        }
    }
}
