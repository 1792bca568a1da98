/*
 * Navigates to the live sale screen with the given input.
 */
namespace RenleMex.BuyerApp.Core.Views.Navigation;

public interface ILiveSaleNavigationService
{
	void NavigateToLiveSale(LiveSaleViewInput input);
}
