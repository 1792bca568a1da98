/*
 * Header kinds on vehicle details: buy now, timeline now, near or far, preview, unknown and three
 * lot outcomes.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;

public enum VehicleDetailsHeaderViewModel
{
	BuyNow,
	TimelineNow,
	TimelineNear,
	TimelineFar,
	Unknown,
	Preview,
	SoldLot,
	NoBidLot,
	BelowReserveLot
}
