/*
 * Contract for fetching sales as auction centre details; the cancellation token has no default
 * here.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Core.Services;

public interface ISalessService
{
	Task<AuctionCentreDetails> FetchSalesAsync(CancellationToken cancellationToken);
}
