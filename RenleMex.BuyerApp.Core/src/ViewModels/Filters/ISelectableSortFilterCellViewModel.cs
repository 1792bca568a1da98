/*
 * A sort or filter cell that adds a settable selection state to its label and key.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.Filters;

public interface ISelectableSortFilterCellViewModel : ISortFilterCellViewModel
{
	bool IsSelected { get; set; }
}
