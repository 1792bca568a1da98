/*
 * A purchase details cell binds itself to a purchase details cell view model.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.RalteMex;

public interface IPurchaseDetailsCell
{
	void Bind(IPurchaseDetailsCellViewModel viewModel);
}
