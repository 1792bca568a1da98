/*
 * Told when terms need accepting, with the view model to call back and a web URL.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails.Bidding;

public interface ITermsAndConditionsNeedAcceptingListener
{
	void OnTermsAndConditionsNeedAccepting(ITermsAndConditionsViewModel viewModel, string webUrl);
}
