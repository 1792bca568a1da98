/*
 * Retrieves invoice data from the buyer API, covering a single invoice breakdown, a filtered and
 * sorted search, and following a paging link to the next results page. For a breakdown, the
 * culture comes from the stored OAuth token. That culture drives two sequential requests, and the
 * guide from the communications response is copied onto the breakdown.
 */
using System.Threading;
using System.Threading.Tasks;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Api.Requests.BuyerApi;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.ViewModels.Search;


namespace RenleMex.BuyerApp.Core.Services
{
    public class InvoicesService : IInvoicesService
    {
        public const string InvalidCASNumberExceptionBody = "InvalidCasAccountNumber";

        private readonly IApiClient _apiClient;

        public InvoicesService(IApiClient apiClient)
        {
            _apiClient = apiClient;
        }

        /// <summary>
        /// Neither request can be cancelled because CancellationToken.None is used. The awaits do
        /// not call ConfigureAwait(false), so continuations resume on the captured context.
        /// </summary>
        public async Task<InvoiceBreakdown> FetchInvoiceDetails(string invoiceId)
        {
            // The loaded token supplies the culture for both requests that follow, so a token must
            // already be stored.
            var authorizationToken = await _apiClient.OAuthTokenRepository.LoadTokenAsync();
            
            var invoiceDetailsResponse = await _apiClient.ExecuteAsync(new InvoiceBreakdownRequest(invoiceId, authorizationToken.Culture), CancellationToken.None);
            
            var communicationSource = await _apiClient.ExecuteAsync(new AppCommunicationsRequest(authorizationToken.Culture), CancellationToken.None);

            // Overwrites whatever InvoiceGuide the breakdown response carried with the one from
            // the app communications response.
            invoiceDetailsResponse.DeserializedResponse.InvoiceGuide = communicationSource.DeserializedResponse.InvoiceGuide;

            return invoiceDetailsResponse.DeserializedResponse;
        }

        public async Task<InvoiceResults> FetchInvoicesAsync(SearchQuery query, string sortOption = null, string freeTextSearchQuery = null, CancellationToken cancellationToken = default)
        {
            var invoiceResponse = await _apiClient.ExecuteAsync(new InvoiceSearchRequest(query, sortOption, freeTextSearchQuery), cancellationToken).ConfigureAwait(false);

            return invoiceResponse.DeserializedResponse;
        }

        /// <summary>
        /// Paging depends on the link inside the previous results, so callers must pass the results
        /// object returned by the earlier search or page call.
        /// </summary>
        public async Task<InvoiceResults> FetchInvoicesNextPageAsync(InvoiceResults currentInvoiceResults, CancellationToken cancellationToken = default)
        {
            var request = new InvoiceSearchByLinkRequest(currentInvoiceResults.GetNextPageLink());

            var invoiceResponse = await _apiClient.ExecuteAsync(request, cancellationToken).ConfigureAwait(false);

            return invoiceResponse.DeserializedResponse;
        }
    }
}
