/*
 * Wraps the shared API client to fetch purchase pages, purchase facets and filter values, and a
 * payment link. Each fetch builds a request object, runs it through IApiClient and returns the
 * deserialized body, which may be null. The payment link takes two calls in order, and the first
 * one supplies the input that the second one follows.
 */
using System.Net;
using RenleMex.ApiClient;
using RenleMex.ApiClient.Data;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Api.Requests;
using RenleMex.BuyerApp.Api.Requests.BuyerApi;
using RenleMex.BuyerApp.Core.Extensions;

namespace RenleMex.BuyerApp.Core.Services;

public class RalteMexService : IRalteMexService
{
    private const string InvalidCASNumberExceptionBody = "InvalidCasAccountNumber";
    private IApiClient _apiClient;

    public RalteMexService(IApiClient apiClient)
    {
        _apiClient = apiClient;
    }

    public async Task<Purchases?> FetchPurchasesAsync(Dictionary<string, List<string>>? filterQuery, IReadOnlyDictionary<string, string>? additionalQuery,
        CancellationToken cancellationToken = default)
    {
        var request = new PurchasesRequest(filterQuery, additionalQuery);

        var result = await _apiClient.ExecuteAsync(request, cancellationToken).ConfigureAwait(false);
        // Only the deserialized body is returned and the status code is not checked here, so the
        // result alone does not show whether the call failed.
        return result.DeserializedResponse;
    }

    public async Task<Purchases?> FetchNextPurchasesPageAsync(Purchases currentPurchases, CancellationToken cancellationToken = default)
    {
        // The next page is found from the link carried by the current page, so each page comes
        // from the one before it and pages are fetched in sequence.
        var request = new PurchasesByLinkRequest(currentPurchases.GetNextPageLink());

        var result = await _apiClient.ExecuteAsync(request, cancellationToken).ConfigureAwait(false);
        return result.DeserializedResponse;
    }

    public async Task<FacetList?> FetchPurchasesFacetsAsync(CancellationToken cancellationToken = default)
    {
        var request = new PurchasesFacetsRequest();

        var result = await _apiClient.ExecuteAsync(request, cancellationToken).ConfigureAwait(false);
        return result.DeserializedResponse;
    }

    public async Task<FacetValues?> FetchPurchasesFiltersAsync(string currentFacet, string selectedDateRange, Dictionary<string, List<string>>? appliedFilters,
        CancellationToken cancellationToken = default)
    {
        var request = new PurchasesFiltersRequest(currentFacet, selectedDateRange, appliedFilters);

        var result = await _apiClient.ExecuteAsync(request, cancellationToken).ConfigureAwait(false);
        return result.DeserializedResponse;
    }

    public async Task<Link?> FetchPaymentLink(string? url)
    {
        var request = new GetPaymentLinkQuery(url!);

        // This first call yields a raw Response instead of a deserialized object, and that value
        // becomes the input of the redirection query.
        var response = await _apiClient.ExecuteNtpAsync<Link>(request);
        var uri = response.Response;

        var result = await _apiClient.ExecuteAsync<Link>(new GetPaymentLinkRedirectionQuery(uri));

        // A 500 response counts as an account failure only when it carries no Link with a
        // non-empty Href.
        if (result.StatusCode == HttpStatusCode.InternalServerError &&
            (result.Response is not Link || string.IsNullOrEmpty((result.Response as Link)?.Href)))
        {
            var casAccountException = new RalteMexService.CasAccountException();
            if (result.Response != null && result.Response.ToString()!.Contains(InvalidCASNumberExceptionBody))
            {
                casAccountException = new RalteMexService.CasAccountException();
            }

            throw casAccountException;
        }

        // On any other status, and on a 500 that carries a Link with a non-empty Href, the
        // deserialized Link is returned.
        return result.DeserializedResponse;
    }

    public class CasAccountException : Exception
    {
        public CasAccountException()
        {
        }
    }
}
