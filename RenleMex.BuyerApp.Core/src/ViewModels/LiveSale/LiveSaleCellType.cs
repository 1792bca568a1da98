/*
 * Kinds of cells on the live sale screen, from images to sale information.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.LiveSale;

public enum LiveSaleCellType
{
	Images,
	VehicleInfo,
	VehicleActions,
	Note,
	VehicleDetails,
	Equipment,
	SaleInformation
}
