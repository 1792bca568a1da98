/*
 * Navigates to vehicle details with the given input.
 */
namespace RenleMex.BuyerApp.Core.Views.Navigation;

public interface IVehicleDetailsNavigationService
{
	void NavigateToVehicleDetails(VehicleDetailsViewInput input);
}
