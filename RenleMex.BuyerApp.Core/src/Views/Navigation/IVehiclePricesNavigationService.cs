/*
 * Navigates to vehicle prices with the given input.
 */
namespace RenleMex.BuyerApp.Core.Views.Navigation;

public interface IVehiclePricesNavigationService
{
	void NavigateToVehiclePrices(VehiclePricesViewInput input);
}
