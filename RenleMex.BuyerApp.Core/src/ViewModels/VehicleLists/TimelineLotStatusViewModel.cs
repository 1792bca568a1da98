/*
 * Timeline lot statuses: now, near, far, live, unknown, and the sold, no-bid or below-reserve
 * outcomes.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.VehicleLists;

public enum TimelineLotStatusViewModel
{
	Now,
	Near,
	Far,
	Unknown,
	SoldLot,
	NoBidLot,
	BelowReserveLot,
	Live
}
