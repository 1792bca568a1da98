/*
 * Navigates to a multi-select facet screen with the given input.
 */
namespace RenleMex.BuyerApp.Core.Views.Navigation;

public interface IMultiSelectFacetNavigationService
{
	void NavigateToFacet(MultiSelectFacetInput input);
}
