/*
 * Contract for tracking and untracking vehicles, plus a fetch of tracked inventory; tracked lots
 * are kept in an observable collection. Each operation raises triggered, successful and error
 * events, so listeners can react at each stage. Untracking takes a sale code as well as the
 * registration number and inventory id.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Collections;

namespace RenleMex.BuyerApp.Core.Services;

public interface ITrackingService
{
	event EventHandler<UntrackEventArgs> UntrackTriggered;
	event EventHandler<UntrackEventArgs> UntrackSuccessful;
	event EventHandler<UntrackEventArgs> UntrackError;
	event EventHandler<TrackEventArgs> TrackTriggered;
	event EventHandler<TrackEventArgs> TrackSuccessful;
	event EventHandler<TrackEventArgs> TrackError;

	SmartObservableCollection<InventorySummary> TrackedLots { get; }

	Task<Inventory> FetchInventoryAsync();
	Task TrackVehicleAsync(string registrationNumber, string inventoryId);
	Task UntrackVehicleAsync(string registrationNumber, string saleCode, string inventoryId);
}
