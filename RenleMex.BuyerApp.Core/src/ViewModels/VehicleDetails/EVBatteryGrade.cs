/*
 * EV battery grades A to E, plus X and Ungraded.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;

public enum EVBatteryGrade
{
	A,
	B,
	C,
	D,
	E,
	X,
	Ungraded
}
