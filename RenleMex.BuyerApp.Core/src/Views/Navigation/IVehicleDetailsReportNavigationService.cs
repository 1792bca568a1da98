/*
 * Navigates to a vehicle details report with the given input.
 */
namespace RenleMex.BuyerApp.Core.Views.Navigation;

public interface IVehicleDetailsReportNavigationService
{
	void NavigateToReport(VehicleDetailsReportViewInput input);
}
