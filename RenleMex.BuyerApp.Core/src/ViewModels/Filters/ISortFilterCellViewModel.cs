/*
 * Read-only label and key for one sort or filter cell.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.Filters;

public interface ISortFilterCellViewModel
{
	string Label { get; }
	string Key { get; }
}
