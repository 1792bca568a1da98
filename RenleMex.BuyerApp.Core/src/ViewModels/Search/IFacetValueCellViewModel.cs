/*
 * One facet value row: a name, a count held as a string, and a selection flag, all settable.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.Search;

public interface IFacetValueCellViewModel
{
	string Name { get; set; }
	string Count { get; set; }
	bool IsSelected { get; set; }
}
