/*
 * Contract for purchases: a first page from filters, which map each name to a list of values, and
 * from read-only parameters; later pages by passing back the previous Purchases; the facet list
 * and one facet's filter values; and a payment link for a payment id.
 */
using RenleMex.ApiClient.Data;
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Core.Services;

public interface IRalteMexService
{
	Task<Purchases> FetchPurchasesAsync(Dictionary<string, List<string>> filters, IReadOnlyDictionary<string, string> parameters, CancellationToken cancellationToken = default);
	Task<Purchases> FetchNextPurchasesPageAsync(Purchases purchases, CancellationToken cancellationToken = default);
	Task<FacetList> FetchPurchasesFacetsAsync(CancellationToken cancellationToken = default);
	Task<FacetValues> FetchPurchasesFiltersAsync(string name, string type, Dictionary<string, List<string>> filters, CancellationToken cancellationToken = default);
	Task<Link> FetchPaymentLink(string paymentId);
}
