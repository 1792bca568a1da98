/*
 * Holds the current vehicle's inventory details and bidding info and turns user taps into
 * confirmation view models, which it shows through an optional navigation service. Each open or
 * tap handler sets the view state to Content, navigates, then records the shown view model so
 * RestoreState can show it again. Callbacks from those view models (cancel, success, won) only
 * return the state to NoContent, and HideAll also forgets what was shown. Buy-now taps, buy-now
 * success and upgrade taps are sent to analytics, with the buy-now events built from the stored
 * inventory and bidding data. A terms-and-conditions request is remembered so that a later
 * acceptance resumes the view model that asked for it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Configuration;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.Views;
using RenleMex.BuyerApp.Core.Views.Navigation;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using BiddingInfo = RenleMex.BuyerApp.Api.Data.BuyerApi.BiddingInfo;
using InventoryDetails = RenleMex.BuyerApp.Api.Data.BuyerApi.InventoryDetails;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails.Bidding
{
    /// <summary>
    /// Coordinates the bidding sub-screens. It records the last one shown so that RestoreState can
    /// present it again after the view is rebuilt.
    /// </summary>
    public class BiddingInfoViewModel : ViewModelBase, IBiddingInfoViewModelVersion,
        ISafeDisposable,
        BuyNowViewModel.IBuyNowViewModelListener,
        BuyNowConfirmationViewModel.IBuyNowConfirmationViewModelListener,
        ITermsAndConditionsNeedAcceptingListener,
        BuyNowConfirmationViewModel.IBuyNowSuccessListener,
        BuyNowWonViewModel.IBuyNowWonViewModelListener,
        BiddingUpgradeViewModel.IBiddingUpgradeViewModelListener
    {
        /// <summary>
        /// Event names passed to the analytics logger; the two buy-now events carry parameters, the
        /// upgrade event does not.
        /// </summary>
        private const string BuyNowTappedAction = "Buy_Now";
        private const string BuyNowConfirmationSuccessAction = "Buy_Now_Confirmation";
        private const string BiddingUpgradeAction = "Bidding_Upgrade";

        /// <summary>
        /// The bidding service is only handed on to the buy-now and bid-now confirmation view
        /// models; the URL opener and configuration are used only when an upgrade is tapped.
        /// </summary>
        private readonly IBiddingService _biddingService;
        private readonly IUrlOpener _urlOpener;
        private readonly IAppConfiguration _appConfiguration;
        private readonly IAnalyticsLogger _analyticsLogger;
        /// <summary>
        /// Null until the Update methods run; they supply the bid URL for confirmations and every
        /// buy-now analytics value, and each update replaces the previous object whole.
        /// </summary>
        private InventoryDetails _inventoryDetails;
        private BiddingInfo _biddingInfo;
        /// <summary>
        /// Set when a child view model asks for terms; it stays set after acceptance until another
        /// request replaces it.
        /// </summary>
        private ITermsAndConditionsViewModel _termsAndConditionsViewModel;

        /// <summary>
        /// RestoreState reads HasContent from this state to decide whether anything should be shown
        /// again.
        /// </summary>
        public ViewState ViewState { get; } = new ViewState();

        public BiddingInfoViewModel(IBiddingService biddingService, IUrlOpener urlOpener, IAppConfiguration appConfiguration, IAnalyticsLogger analyticsLogger)
        {
            _biddingService = biddingService;
            _urlOpener = urlOpener;
            _appConfiguration = appConfiguration;
            _analyticsLogger = analyticsLogger;
            // Starts with no content; each Open or On...Tapped method switches to Content before
            // navigating.
            ViewState.CurrentState = ViewState.State.NoContent;
            // Try again is wired to an empty action, so tapping it does nothing.
            TryAgainCommand = new RelayCommand(() => { });
        }

        /// <summary>
        /// Assigned from outside and may be null; every call goes through ?., so while it is null
        /// navigation is skipped but state and LastPresentedViewModel still update.
        /// </summary>
        public IBiddingInfoViewModelVersion.INavigationService NavigationService { get; set; }

        /// <summary>
        /// Read at the moment a bid-now tap happens and passed to the new confirmation view model,
        /// so a later change does not reach one already created.
        /// </summary>
        public BidNowConfirmationViewModel.IBidNowConfirmationViewModelListener Listener { get; set; }

        public string LoadingTitle => AppResources.BiddingInfoLoadingTitle;

        public string LoadingSubtitle => AppResources.BiddingInfoLoadingSubtitle;

        public string ErrorTitle => AppResources.BiddingInfoErrorTitle;

        public string TryAgainButtonTitle => AppResources.TryAgain;

        public RelayCommand TryAgainCommand { get; set; }

        /// <summary>
        /// Cleared only by HideAll; the cancel, success and won callbacks change ViewState but
        /// leave this set.
        /// </summary>
        public IBiddingInfoViewModel LastPresentedViewModel { get; private set; }

        /// <summary>
        /// Stores the value as given, null included; the tap handlers and logging read it without a
        /// null check.
        /// </summary>
        public void UpdateInventoryDetails(InventoryDetails inventoryDetails)
        {
            _inventoryDetails = inventoryDetails;
        }

        public void UpdateBiddingInfo(BiddingInfo biddingInfo)
        {
            _biddingInfo = biddingInfo;
        }

        private void LogBuyNowTapped()
        {
            _analyticsLogger.LogAction(BuyNowTappedAction, CreateBuyNowParameters());
        }

        /// <summary>
        /// HPI figures use the invariant culture so decimals always log with a dot, e.g. a rating
        /// of 4.5 becomes "4.5" and a total of 12000 becomes "12000.00".
        /// </summary>
        private void LogBuyNowConfirmationSuccess()
        {
            // Always adds HpiSpecFlag to the four base keys; with no Hpi the event has five keys
            // and the flag reads "hpi-is-not-available", with Hpi it has nine.
            var paramters = CreateBuyNowParameters();

            var hpi = _inventoryDetails.Hpi != null ? "hpi-available" : "hpi-is-not-available";
            paramters.Add("HpiSpecFlag", hpi);

            if (_inventoryDetails.Hpi != null)
            {
                // The "0.0" format rounds to one decimal, so a rating of 3.96 is logged as "4.0";
                // the prices use two decimals.
                paramters.Add("HpiSpecRating", _inventoryDetails.Hpi.OptionsRating.ToString("0.0", CultureInfo.InvariantCulture));
                paramters.Add("HpiVehicleBasePrice", _inventoryDetails.Hpi.VehiclePriceWithVat.ToString("0.00", CultureInfo.InvariantCulture));
                paramters.Add("HpiOptionalEquipmentPrice", _inventoryDetails.Hpi.OptionsPrice.ToString("0.00", CultureInfo.InvariantCulture));
                paramters.Add("HpiTotalVehiclePrice", _inventoryDetails.Hpi.TotalPrice.ToString("0.00", CultureInfo.InvariantCulture));
            }

            _analyticsLogger.LogAction(BuyNowConfirmationSuccessAction, paramters);
        }

        private void LogBiddingUpgrade()
        {
            _analyticsLogger.LogAction(BiddingUpgradeAction);
        }

        /// <summary>
        /// Both _inventoryDetails and _biddingInfo must already be set through the Update methods,
        /// or building these parameters throws.
        /// </summary>
        private Dictionary <string, string> CreateBuyNowParameters()
        {
            // A new dictionary is built on each call, so the keys added for the success event
            // never leak into the tap event.
            return new Dictionary<string, string>
            {
                { "saleID_current", _inventoryDetails.SaleDetails.SaleCode},
                { "lotID_current", _inventoryDetails.LotDetails.LotNumber},
                { "VRM_current", _inventoryDetails.VehicleDetails.VehicleDescriptionItems .RegistrationNumber()},
                { "bid_price", _biddingInfo.GetFormattedBuyNowPrice()}
            };
        }

        /// <summary>
        /// Dropping the navigation service makes every later navigation call a no-op through the
        /// null-conditional calls.
        /// </summary>
        public void SafeDispose()
        {
            NavigationService = null;
        }

        public void OnTermsAndConditionsAccepted()
        {
            // Only the view model that last asked for terms is resumed; when none has asked,
            // nothing happens.
            _termsAndConditionsViewModel?.OnTermsAndConditionsAccepted();
        }

        /// <summary>
        /// Restores nothing when in NoContent or when nothing was presented. BuyNowWon is never
        /// re-presented.
        /// </summary>
        public void RestoreState()
        {
            // The content check comes first, so a view in NoContent shows nothing again even when
            // a view model is still recorded.
            if (!ViewState.HasContent)
            {
                return;
            }
            if (LastPresentedViewModel == null)
            {
                return;
            }
            // Each case casts with as, so the Type value must match the instance's class or the
            // navigation call receives null.
            switch (LastPresentedViewModel.Type)
            {
                case BiddingInfoViewModelType.BuyNow:
                    NavigationService?.NavigateToBuyNowOnly(LastPresentedViewModel as BuyNowViewModel);
                    break;
                case BiddingInfoViewModelType.BidNowBuyNow:
                    NavigationService?.NavigateToBidNowBuyNow(LastPresentedViewModel as BidNowBuyNowViewModel);
                    break;
                case BiddingInfoViewModelType.BuyNowConfirmation:
                    NavigationService?.NavigateToBuyNowConfirmationView(LastPresentedViewModel as BuyNowConfirmationViewModel);
                    break;
                case BiddingInfoViewModelType.BidNowConfirmation:
                    NavigationService?.NavigateToBidNowConfirmationView(LastPresentedViewModel as BidNowConfirmationViewModel);
                    break;
                case BiddingInfoViewModelType.BidConfirmation:
                    NavigationService?.NavigateToBidConfirmationView(LastPresentedViewModel as BidConfirmationViewModel);
                    break;
                case BiddingInfoViewModelType.BiddingUpgrade:
                    NavigationService?.NavigateToBiddingUpgradeView(LastPresentedViewModel as BiddingUpgradeViewModel);
                    break;
                case BiddingInfoViewModelType.BuyNowWon:
                    break;
                case BiddingInfoViewModelType.EnterLiveSale:
                    NavigationService?.NavigateToEnterLiveSale(LastPresentedViewModel as EnterLiveSaleViewModel);
                    break;
                case BiddingInfoViewModelType.ViewInvoice:
                    NavigationService?.NavigateToViewInvoice(LastPresentedViewModel as OpenInvoiceViewModel);
                    break;
            }
        }

        public void OpenLiveSaleView(EnterLiveSaleViewModel viewModel)
        {
            // LastPresentedViewModel is recorded even when no navigation service is attached, so
            // RestoreState can show it once one is set.
            ViewState.CurrentState = ViewState.State.Content;
            NavigationService?.NavigateToEnterLiveSale(viewModel);
            LastPresentedViewModel = viewModel;
        }

        public void OpenInvoiceView(OpenInvoiceViewModel viewModel)
        {
            ViewState.CurrentState = ViewState.State.Content;
            NavigationService?.NavigateToViewInvoice(viewModel);
            LastPresentedViewModel = viewModel;
        }

        /// <summary>
        /// Clearing both means a later RestoreState returns at its first guard and shows nothing.
        /// </summary>
        public void HideAll()
        {
            ViewState.CurrentState = ViewState.State.NoContent;
            LastPresentedViewModel = null;
        }

        /// <summary>
        /// The tap is logged before navigation, and its parameters need the inventory and bidding
        /// info to be set.
        /// </summary>
        public void OnBuyNowTapped(BuyNowConfirmationViewModel.IBuyNowSuccessListener listener)
        {
            LogBuyNowTapped();

            ViewState.CurrentState = ViewState.State.Content;
            // The caller's success listener is passed through unchanged, and this instance is
            // handed in as well so its callbacks can reach the handlers below.
            var viewModel = new BuyNowConfirmationViewModel(_inventoryDetails.BidUrl, _biddingInfo, _biddingService, this, listener);
            NavigationService?.NavigateToBuyNowConfirmationView(viewModel);
            LastPresentedViewModel = viewModel;
        }

        public void OnBidNowTapped(decimal optionalAmount)
        {
            ViewState.CurrentState = ViewState.State.Content;
            // The optional amount is passed through as given; the Listener property value at this
            // moment goes with it.
            var viewModel = new BidNowConfirmationViewModel(_inventoryDetails.BidUrl, optionalAmount,
                _biddingInfo, _biddingService, Listener, this);
            NavigationService?.NavigateToBidNowConfirmationView(viewModel);
            LastPresentedViewModel = viewModel;
        }

        public void OnPlaceProxyBidTapped(long currentBidValue, Func<Task<object>> bidAction, BidConfirmationViewModel.IBidConfirmationListener listener)
        {
            ViewState.CurrentState = ViewState.State.Content;

            // Shows the localized proxy-bid texts with the current bid value; the final false is
            // the flag the delete confirmation sets to true.
            var viewModel = new BidConfirmationViewModel(AppResources.ProxyBidConfirmationTitle,
                AppResources.ProxyBidConfirmationSubtitle, AppResources.ProxyBidConfirmationMessage, currentBidValue,
                bidAction, listener, false);
            NavigationService?.NavigateToBidConfirmationView(viewModel);
            LastPresentedViewModel = viewModel;
        }

        public void OnDeleteProxyBidTapped(Func<Task<object>> bidAction, BidConfirmationViewModel.IBidConfirmationListener listener)
        {
            ViewState.CurrentState = ViewState.State.Content;

            // A delete confirmation has no title, subtitle or price, so the price is 0 and the
            // title header is hidden.
            var viewModel = new BidConfirmationViewModel(string.Empty, string.Empty,
                AppResources.ProxyBidConfirmationDeleteText, 0, bidAction, listener, true);
            NavigationService?.NavigateToBidConfirmationView(viewModel);
            LastPresentedViewModel = viewModel;
        }

        /// <summary>
        /// Only the state returns to NoContent; the confirmation view model stays recorded as last
        /// presented.
        /// </summary>
        void BuyNowConfirmationViewModel.IBuyNowConfirmationViewModelListener.OnBuyNowConfirmationCancelled()
        {
            ViewState.CurrentState = ViewState.State.NoContent;
        }

        /// <summary>
        /// Success is logged before the state is cleared.
        /// </summary>
        public void OnBuyNowSuccess()
        {
            // Logging here reads both the inventory details (including Hpi) and the bidding info,
            // so they must still be set when success arrives.
            LogBuyNowConfirmationSuccess();
            ViewState.CurrentState = ViewState.State.NoContent;
        }

        /// <summary>
        /// Like cancellation, this resets only the state and keeps the last presented view model.
        /// </summary>
        void BuyNowWonViewModel.IBuyNowWonViewModelListener.OnBuyNowWonOkTapped()
        {
            ViewState.CurrentState = ViewState.State.NoContent;
        }

        void ITermsAndConditionsNeedAcceptingListener.OnTermsAndConditionsNeedAccepting(ITermsAndConditionsViewModel viewModel, string termsAndConditionsUrl)
        {
            // Stored before navigating so that acceptance on the terms screen, passed back through
            // OnTermsAndConditionsAccepted, reaches the requester; the terms screen is not
            // recorded as last presented and the state is left unchanged.
            _termsAndConditionsViewModel = viewModel;
            // isAsync is true so the acceptance is sent before the bid can continue.
            NavigationService?.NavigateToTermsAndConditions(new TermsAndConditionsViewInput(termsAndConditionsUrl, isAsync: true));
        }

        void BiddingUpgradeViewModel.IBiddingUpgradeViewModelListener.OnUpgradeTapped()
        {
            // The upgrade is logged before the configured upgrade link is opened.
            LogBiddingUpgrade();
            _urlOpener.OpenUrl(_appConfiguration.UpgradeAccountLink);
        }

        /// <summary>
        /// Declared here for the containers of this view; this class does not implement it.
        /// </summary>
        public interface IBiddingInfoViewModelContainer
        {
            void OpenDefaultBiddingInfoView();
        }
    }
}
