/*
 * Contract for loading one vehicle's inventory details, either by inventory id or by registration
 * number with optional page index and page size passed as strings.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Core.Services;

public interface IInventoryDetailsService
{
	Task<InventoryDetails> FetchInventoryDetailsAsync(string inventoryId, CancellationToken cancellationToken = default);
	Task<InventoryDetails> FetchInventoryDetailsByRegistrationNumberAsync(string registrationNumber, string pageIndex = null, string pageSize = null, CancellationToken cancellationToken = default);
}
