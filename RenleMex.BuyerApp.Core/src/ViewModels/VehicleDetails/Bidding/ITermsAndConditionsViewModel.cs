/*
 * Callback invoked once the terms and conditions have been accepted.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails.Bidding;

public interface ITermsAndConditionsViewModel
{
	void OnTermsAndConditionsAccepted();
}
