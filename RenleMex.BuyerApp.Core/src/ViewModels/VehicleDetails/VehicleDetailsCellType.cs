/*
 * Kinds of cells on the vehicle details screen, from images to mileage and pricing.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;

public enum VehicleDetailsCellType
{
	Images,
	Description,
	Reports,
	SaleInformation,
	BuyingOptions,
	ProxyBidding,
	Note,
	Details,
	Equipment,
	MileageAndPricing
}
