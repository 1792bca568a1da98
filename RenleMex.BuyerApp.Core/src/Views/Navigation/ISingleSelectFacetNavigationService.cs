/*
 * Navigates to a single-select facet screen with the given input.
 */
namespace RenleMex.BuyerApp.Core.Views.Navigation;

public interface ISingleSelectFacetNavigationService
{
	void NavigateToFacet(SingleSelectFacetInput input);
}
