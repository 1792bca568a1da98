/*
 * Wraps the two terms-and-conditions calls of the buyer API: reading the current status and
 * recording acceptance. Each method builds a new request and runs it through the shared API
 * client.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Api.Requests.BuyerApi;

namespace RenleMex.BuyerApp.Core.Services
{
    public class TermsAndConditionsService : ITermsAndConditionsService
    {
        private readonly IApiClient _apiClient;

        public TermsAndConditionsService(IApiClient apiClient)
        {
            _apiClient = apiClient;
        }

        public async Task<TermsAndConditionsStatus> FetchTermsAndConditionsStatusAsync(
            CancellationToken cancellationToken = default)
        {
            var termsAndConditionsRequest = new TermsAndConditionsRequest();
            
            // ConfigureAwait(false) lets the continuation run without returning to the caller's
            // synchronization context. Cancellation is passed straight to the client.
            var termsAndConditionsResponse = await _apiClient
                .ExecuteAsync(termsAndConditionsRequest, cancellationToken)
                .ConfigureAwait(false);

            return termsAndConditionsResponse.DeserializedResponse;
        }

        public async Task AcceptTermsAndConditionsAsync(CancellationToken cancellationToken = default)
        {
            var acceptTermsAndConditionsRequest = new AcceptTermsAndConditionsRequest();
            
            // The response is discarded, and any exception thrown by ExecuteAsync reaches the
            // caller.
            await _apiClient
                .ExecuteAsync(acceptTermsAndConditionsRequest, cancellationToken)
                .ConfigureAwait(false);
        }
    }
}
