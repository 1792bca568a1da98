/*
 * Each live sale cell view model reports which LiveSaleCellType it represents.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.LiveSale;

public interface ILiveSaleCellViewModel
{
	LiveSaleCellType LiveSaleCellType { get; }
}
