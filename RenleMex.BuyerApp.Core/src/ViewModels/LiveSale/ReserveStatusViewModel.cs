/*
 * Reserve states for the live sale; Unknown is the enum's default value.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.LiveSale;

public enum ReserveStatusViewModel
{
	Unknown,
	ReserveNotMet,
	ApproachingReserve,
	ReserveMet,
	Reserve,
	RoadsideReserve
}
