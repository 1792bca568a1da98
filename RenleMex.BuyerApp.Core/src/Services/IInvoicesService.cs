/*
 * Contract for invoices: a first page built from a search query with optional last-seen creation
 * date and id, later pages got by passing back the previous InvoiceResults, and one invoice's
 * breakdown by id.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.ViewModels.Search;

namespace RenleMex.BuyerApp.Core.Services;

public interface IInvoicesService
{
	Task<InvoiceResults> FetchInvoicesAsync(SearchQuery searchQuery, string lastSeenCreationDate = null, string lastSeenId = null, CancellationToken cancellationToken = default);
	Task<InvoiceResults> FetchInvoicesNextPageAsync(InvoiceResults invoiceResults, CancellationToken cancellationToken = default);
	Task<InvoiceBreakdown> FetchInvoiceDetails(string invoiceId);
}
