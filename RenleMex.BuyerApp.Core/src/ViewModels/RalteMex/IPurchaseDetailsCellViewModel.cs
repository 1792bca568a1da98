/*
 * Each purchase details cell view model reports which PurchaseDetailsCellType it is.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.RalteMex;

public interface IPurchaseDetailsCellViewModel
{
	PurchaseDetailsCellType CellType { get; }
}
