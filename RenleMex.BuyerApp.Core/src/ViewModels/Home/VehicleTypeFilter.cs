/*
 * Car, Lcv, Motorbike and CaravanAndMotorhome vehicle types for the home filter.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.Home;

public enum VehicleTypeFilter
{
	Car,
	Lcv,
	Motorbike,
	CaravanAndMotorhome
}
