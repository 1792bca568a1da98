/*
 * Vehicle grades One to Five plus Unknown, Unclassified, RetailReady, CategoryZ and CategoryX;
 * Unknown is the default value.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;

public enum Grade
{
	Unknown,
	Unclassified,
	One,
	Two,
	Three,
	Four,
	Five,
	RetailReady,
	CategoryZ,
	CategoryX
}
