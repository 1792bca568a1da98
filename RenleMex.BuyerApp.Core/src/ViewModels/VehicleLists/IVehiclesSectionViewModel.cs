/*
 * Left and right label texts for a vehicle list section.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.VehicleLists;

public interface IVehiclesSectionViewModel
{
	string LeftLabelText { get; }
	string RightLabelText { get; }
}
