/*
 * Contract for loading the list of sale catalogues and, given a string key, one catalogue's sale
 * details.
 */
using System.Threading;
using System.Threading.Tasks;
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Core.Services
{
    public interface ICataloguesService
    {
        Task<SaleCatalogues> FetchCataloguesAsync();

        Task<SaleCatalogueDetails> FetchSalesAsync(string branchCode, CancellationToken cancellationToken);
    }
}
