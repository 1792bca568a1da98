/*
 * Fetches inventory details through the shared API client, either from a request URI or by
 * registration number. Each method wraps its arguments in a request object, awaits the client and
 * returns the deserialized response body.
 */
using System.Threading;
using System.Threading.Tasks;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Api.Requests.BuyerApi;

namespace RenleMex.BuyerApp.Core.Services
{
    public class InventoryDetailsService : IInventoryDetailsService
    {
        private IApiClient _apiClient;

        public InventoryDetailsService(IApiClient apiClient)
        {
            _apiClient = apiClient;
        }

        /// <summary>
        /// The URI goes to InventoryDetailsRequest as given. ConfigureAwait(false) lets the
        /// continuation run off the caller's synchronization context.
        /// </summary>
        public async Task<InventoryDetails> FetchInventoryDetailsAsync(string requestUri, CancellationToken cancellationToken = default)
        {
            var response = await _apiClient.ExecuteAsync(new InventoryDetailsRequest(requestUri), cancellationToken).ConfigureAwait(false);
            return response.DeserializedResponse;
        }

        /// <summary>
        /// Optional inventoryId and bidTimestamp are passed to the request as null when the caller
        /// omits them.
        /// </summary>
        public async Task<InventoryDetails> FetchInventoryDetailsByRegistrationNumberAsync(string registrationNumber, string inventoryId = null, string bidTimestamp = null, CancellationToken cancellationToken = default)
        {
            var response = await _apiClient.ExecuteAsync(new InventoryDetailsByRegistrationNumberRequest(registrationNumber, inventoryId, bidTimestamp), cancellationToken).ConfigureAwait(false);
            return response.DeserializedResponse;
        }
    }
}
