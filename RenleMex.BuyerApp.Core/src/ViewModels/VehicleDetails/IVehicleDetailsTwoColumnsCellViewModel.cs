/*
 * A header title and rows of two-column details, with top and bottom padding flags. Through its
 * three base interfaces it serves as a vehicle details, live sale and purchase details cell view
 * model alike.
 */
using RenleMex.BuyerApp.Core.ViewModels.LiveSale;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;

public interface IVehicleDetailsTwoColumnsCellViewModel : IVehicleDetailsCellViewModel, ILiveSaleCellViewModel, IPurchaseDetailsCellViewModel
{
	string HeaderTitle { get; }
	List<VehicleDetailsRowViewModel> Rows { get; }
	bool ShouldDisplayTopPadding { get; }
	bool ShouldDisplayBottomPadding { get; }
}
