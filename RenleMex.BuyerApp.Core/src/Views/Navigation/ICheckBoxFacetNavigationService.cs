/*
 * Navigates to a checkbox facet screen with the given input.
 */
namespace RenleMex.BuyerApp.Core.Views.Navigation;

public interface ICheckBoxFacetNavigationService
{
	void NavigateToFacet(CheckBoxFacetInput input);
}
