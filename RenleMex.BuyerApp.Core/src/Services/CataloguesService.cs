/*
 * Wraps the API client for the catalogue screens. Each method builds one request object, runs it
 * through the injected client and returns the deserialized body of the response.
 */
using System.Threading;
using System.Threading.Tasks;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Api.Requests.BuyerApi;

namespace RenleMex.BuyerApp.Core.Services
{
    public class CataloguesService : ICataloguesService
    {
        private readonly IApiClient _apiClient;

        public CataloguesService(IApiClient apiClient)
        {
            _apiClient = apiClient;
        }

        public async Task<SaleCatalogues> FetchCataloguesAsync()
        {
            var request = new SaleCataloguesRequest();
            // ConfigureAwait(false) lets the continuation run off the caller's context. This call
            // takes no cancellation token.
            var response = await _apiClient.ExecuteAsync(request).ConfigureAwait(false);
            return response.DeserializedResponse;
        }

        public async Task<SaleCatalogueDetails> FetchSalesAsync(
            string url, CancellationToken cancellationToken)
        {
            // The URL is passed through as given, and the cancellation token reaches the client
            // call.
            var request = new SaleCatalogueDetailsByUrlRequest(url);
            var response = await _apiClient.ExecuteAsync(request, cancellationToken).ConfigureAwait(false);
            return response.DeserializedResponse;
        }
    }
}
