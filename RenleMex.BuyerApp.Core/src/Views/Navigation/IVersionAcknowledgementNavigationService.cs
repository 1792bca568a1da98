/*
 * Version acknowledgement navigation: either dismiss it or go to the store.
 */
namespace RenleMex.BuyerApp.Core.Views.Navigation;

public interface IVersionAcknowledgementNavigationService
{
	void Dismiss();
	void NavigateToStore();
}
