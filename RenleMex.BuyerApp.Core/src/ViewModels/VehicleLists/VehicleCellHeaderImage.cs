/*
 * Images a vehicle cell header can show, such as auction, clock, calendar or live.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.VehicleLists;

public enum VehicleCellHeaderImage
{
	Auction,
	Clock,
	Calendar,
	Live,
	BelowReserve,
	NoBid
}
