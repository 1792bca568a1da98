/*
 * A live sale cell binds itself to a live sale cell view model.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.LiveSale;

public interface ILiveSaleCell
{
	void Bind(ILiveSaleCellViewModel viewModel);
}
