/*
 * Navigates to the vehicle note screen with the given input.
 */
namespace RenleMex.BuyerApp.Core.Views.Navigation;

public interface IVehicleNoteNavigationService
{
	void NavigateToVehicleNote(VehicleNoteViewInput input);
}
