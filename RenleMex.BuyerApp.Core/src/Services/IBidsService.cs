/*
 * Loads proxy-bid and provisional-bid lists from a given endpoint, with optional filters and
 * paging.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Core.Services
{
    public interface IBidsService
    {
        Task<ProxyBidsResults> FetchProxyBidsListAsync(string endpoint, Dictionary<string, List<string>>? filter = null,
            string? currentGuid = null, CancellationToken cancellationToken = default);
        /// <summary>
        /// Paging starts from the previous results object. Unlike the first-page call, it may
        /// return null.
        /// </summary>
        Task<ProxyBidsResults?> FetchProxyBidsListListNextPageAsync(ProxyBidsResults currentResults,
            CancellationToken cancellationToken = default);
        Task<ProvisionalBidsResults?> FetchProvisionalBidsListAsync(string endpoint, CancellationToken cancellationToken = default);
    }
}
