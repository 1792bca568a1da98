/*
 * A live sale message cell binds itself to a message view model.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.LiveSale.Messages;

public interface ILiveSaleMessageCell
{
	void Bind(ILiveSaleMessageViewModel viewModel);
}
