/*
 * Navigates to a range facet screen with the given input.
 */
namespace RenleMex.BuyerApp.Core.Views.Navigation;

public interface IRangeFacetNavigationService
{
	void NavigateToFacet(RangeFacetInput input);
}
