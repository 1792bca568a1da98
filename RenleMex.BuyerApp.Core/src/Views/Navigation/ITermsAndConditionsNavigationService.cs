/*
 * Navigates to the terms and conditions screen with the given input.
 */
namespace RenleMex.BuyerApp.Core.Views.Navigation;

public interface ITermsAndConditionsNavigationService
{
	void NavigateToTermsAndConditions(TermsAndConditionsViewInput input);
}
