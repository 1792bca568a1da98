/*
 * Contract for the view model behind the bidding info area of vehicle details. It exposes a view
 * state, with loading and error texts and a try-again command, and the last presented bidding info
 * view model beside a RestoreState call. Each bidding step is handed to a nested navigation
 * service, while live sale and invoice views can also be opened directly.
 * OnTermsAndConditionsAccepted is the callback once terms are accepted, and the whole contract is
 * ISafeDisposable.
 */
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Views;
using RenleMex.BuyerApp.Core.Views.Navigation;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails.Bidding;

public interface IBiddingInfoViewModelVersion : ISafeDisposable
{
	ViewState ViewState { get; }
	/// <summary>
	/// Unlike the other properties, this one is settable, so the navigation service is assigned
	/// from outside.
	/// </summary>
	INavigationService NavigationService { get; set; }
	string LoadingTitle { get; }
	string LoadingSubtitle { get; }
	IBiddingInfoViewModel LastPresentedViewModel { get; }
	string ErrorTitle { get; }
	string TryAgainButtonTitle { get; }
	RelayCommand TryAgainCommand { get; }

	void OpenLiveSaleView(EnterLiveSaleViewModel viewModel);
	void OpenInvoiceView(OpenInvoiceViewModel viewModel);
	void RestoreState();
	void OnTermsAndConditionsAccepted();

	/// <summary>
	/// Has one navigate call for each BiddingInfoViewModelType member, ten in all, plus
	/// NavigateToTermsAndConditions inherited from ITermsAndConditionsNavigationService.
	/// </summary>
	public interface INavigationService : ITermsAndConditionsNavigationService
	{
		void NavigateToBuyNowOnly(BuyNowViewModel viewModel);
		void NavigateToBidNowOnly(BidNowViewModel viewModel);
		void NavigateToBidNowBuyNow(BidNowBuyNowViewModel viewModel);
		void NavigateToBuyNowConfirmationView(BuyNowConfirmationViewModel viewModel);
		void NavigateToBuyNowWonView(BuyNowWonViewModel viewModel);
		void NavigateToBidNowConfirmationView(BidNowConfirmationViewModel viewModel);
		void NavigateToBiddingUpgradeView(BiddingUpgradeViewModel viewModel);
		void NavigateToEnterLiveSale(EnterLiveSaleViewModel viewModel);
		void NavigateToViewInvoice(OpenInvoiceViewModel viewModel);
		void NavigateToBidConfirmationView(BidConfirmationViewModel viewModel);
	}
}
