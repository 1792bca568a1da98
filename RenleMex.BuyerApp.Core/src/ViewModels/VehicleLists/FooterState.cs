/*
 * Four footer states, one for each combination of whether vehicles are available and whether lots
 * are waiting.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.VehicleLists;

public enum FooterState
{
	NoAvailableVehiclesAndNoLotsWaiting,
	NoAvailableVehiclesAndLotsWaiting,
	AvailableVehiclesAndNoLotsWaiting,
	AvailableVehiclesAndLotsWaiting
}
