/*
 * Fetches a buyer's provisional and proxy bids through the injected API client. Each method builds
 * one request object, awaits it and returns only the deserialized response. Proxy bids are paged:
 * the first page comes from FetchProxyBidsListAsync with optional filters and sort, and each later
 * page is fetched by passing the previous result back, whose next-page link drives the next
 * request. No state is kept between calls beyond the client.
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
    public class BidsService : IBidsService
    {
        private readonly IApiClient _apiClient;

        public BidsService(IApiClient apiClient)
        {
            _apiClient = apiClient;
        }

        public async Task<ProvisionalBidsResults> FetchProvisionalBidsListAsync(string sessionId, CancellationToken cancellationToken = default)
        {
            var results = await _apiClient
                .ExecuteAsync(new ProvisionalBidsRequest(sessionId), cancellationToken: cancellationToken)
                .ConfigureAwait(false);

            return results.DeserializedResponse;
        }

        public async Task<ProxyBidsResults> FetchProxyBidsListAsync(string sessionId, Dictionary<string, List<string>> filters = null, string sortOption = null, CancellationToken cancellationToken = default)
        {
            var results = await _apiClient
                .ExecuteAsync(new ProxyBidsRequest(sessionId, filters, sortOption), cancellationToken: cancellationToken)
                .ConfigureAwait(false);

            return results.DeserializedResponse;
        }

        /// <summary>
        /// The next page is found through the link inside the previous results (via
        /// GetNextPageLink), so the session, filters and sort from the first call are not passed
        /// again here.
        /// </summary>
        public async Task<ProxyBidsResults> FetchProxyBidsListListNextPageAsync(ProxyBidsResults proxyBids, CancellationToken cancellationToken = default)
        {
            var results = await _apiClient
                .ExecuteAsync(new ProxyBidsByLinkRequest(proxyBids.GetNextPageLink()), cancellationToken: cancellationToken)
                .ConfigureAwait(false);

            return results.DeserializedResponse;
        }
    }
}
