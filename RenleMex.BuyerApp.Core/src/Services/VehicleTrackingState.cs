/*
 * Two tracking states a vehicle can be in: tracked or untracked.
 */
namespace RenleMex.BuyerApp.Core.Services;

public enum VehicleTrackingState
{
	Tracked,
	Untracked
}
