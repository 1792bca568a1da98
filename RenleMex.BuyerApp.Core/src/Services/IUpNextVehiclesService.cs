/*
 * Contract for up-next vehicles: fetches the up-next inventory and the recommended vehicles, and
 * exposes timeline lots and lots waiting as observable collections.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Collections;

namespace RenleMex.BuyerApp.Core.Services;

public interface IUpNextVehiclesService
{
	SmartObservableCollection<InventorySummary> TimelineLots { get; }
	SmartObservableCollection<InventorySummary> LotsWaiting { get; }
	Task<Inventory> FetchUpNextInventoryAsync(CancellationToken cancellationToken = default);
	Task<List<RecommendedVehicle>> FetchRecommendationVehiclesAsync(CancellationToken cancellationToken = default);
}
