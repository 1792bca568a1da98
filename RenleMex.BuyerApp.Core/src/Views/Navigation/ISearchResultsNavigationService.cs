/*
 * Navigates to search results with the given input.
 */
namespace RenleMex.BuyerApp.Core.Views.Navigation;

public interface ISearchResultsNavigationService
{
	void NavigateToSearchResults(SearchResultsInput input);
}
