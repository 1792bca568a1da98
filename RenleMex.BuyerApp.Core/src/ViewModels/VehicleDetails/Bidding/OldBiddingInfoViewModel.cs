/*
 * Loads bidding information for one inventory item, picks which bidding panel to show, and then
 * acts as listener for the buy-now, confirmation, won, terms and upgrade child view models so it
 * can move the user between them. LoadBiddingInfo must run first, because the listener methods and
 * the analytics read the stored inventory details and the fetched bidding info. Navigation goes
 * through an externally set NavigationService, and most navigations record the presented child in
 * LastPresentedViewModel, which RestoreState uses to navigate to it again. ViewState tracks
 * loading, error, content or no content for the host view.
 */
using System.Collections.Generic;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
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
using Nito.AsyncEx;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails.Bidding
{
    public class OldBiddingInfoViewModel : ViewModelBase, IBiddingInfoViewModelVersion, ISafeDisposable,
        BuyNowViewModel.IBuyNowViewModelListener,
        BuyNowConfirmationViewModel.IBuyNowConfirmationViewModelListener,
        ITermsAndConditionsNeedAcceptingListener,
        BuyNowWonViewModel.IBuyNowWonViewModelListener,
        BiddingUpgradeViewModel.IBiddingUpgradeViewModelListener
    {
        /// <summary>
        /// Analytics action names; both buy-now actions carry the parameters from
        /// CreateBuyNowParameters, while the upgrade action carries none.
        /// </summary>
        private const string BuyNowTappedAction = "Buy_Now";
        private const string BuyNowConfirmationSuccessAction = "Buy_Now_Confirmation";
        private const string BiddingUpgradeAction = "Bidding_Upgrade";

        private readonly IBiddingService _biddingService;
        private readonly IUrlOpener _urlOpener;
        private readonly IAppConfiguration _appConfiguration;
        private readonly IAnalyticsLogger _analyticsLogger;

        /// <summary>
        /// The host sets this and SafeDispose clears it. Every call goes through ?., so while it is
        /// null navigation is skipped but LastPresentedViewModel and ViewState still change.
        /// </summary>
        public IBiddingInfoViewModelVersion.INavigationService NavigationService { get; set; }
        public ViewState ViewState { get; } = new ViewState();
        public string LoadingTitle => AppResources.BiddingInfoLoadingTitle;
        public string LoadingSubtitle => AppResources.BiddingInfoLoadingSubtitle;
        public string ErrorTitle => AppResources.BiddingInfoErrorTitle;
        public string TryAgainButtonTitle => AppResources.TryAgain;
        public RelayCommand TryAgainCommand { get; set; }
        /// <summary>
        /// Bid-now-only panels and the terms screen do not update this, so after either one
        /// RestoreState acts on whichever child was recorded earlier.
        /// </summary>
        public IBiddingInfoViewModel LastPresentedViewModel { get; private set; }

        private InventoryDetails _inventoryDetails;
        private BiddingInfo _biddingInfo;

        /// <summary>
        /// Held so OnTermsAndConditionsAccepted can forward acceptance to the child that asked for
        /// it; nothing ever clears it.
        /// </summary>
        private ITermsAndConditionsViewModel _termsAndConditionsViewModel;

        public OldBiddingInfoViewModel(IBiddingService biddingService,
            IUrlOpener urlOpener,
            IAppConfiguration appConfiguration,
            IAnalyticsLogger analyticsLogger)
        {
            _biddingService = biddingService;
            _urlOpener = urlOpener;
            _appConfiguration = appConfiguration;
            _analyticsLogger = analyticsLogger;
            // No panel shows until LoadBiddingInfo fetches data.
            ViewState.CurrentState = ViewState.State.NoContent;
            // Retries with the inventory details stored by the last LoadBiddingInfo call, so it
            // only works after that call.
            TryAgainCommand = new RelayCommand(async () => await LoadBiddingInfoAsync());
        }

        public void SafeDispose() => NavigationService = null;

        /// <summary>
        /// Being async void, this cannot be awaited by the caller. The details are stored first so
        /// that TryAgainCommand and the listeners can reuse them.
        /// </summary>
        public async void LoadBiddingInfo(InventoryDetails inventoryDetails)
        {
            _inventoryDetails = inventoryDetails;
            await LoadBiddingInfoAsync();
        }

        /// <summary>
        /// Does nothing if no terms request has arrived yet.
        /// </summary>
        public void OnTermsAndConditionsAccepted() => _termsAndConditionsViewModel?.OnTermsAndConditionsAccepted();

        /// <summary>
        /// Acts only when content is showing and a child was recorded. BidNow and
        /// BidNowConfirmation lead to no navigation, and each as cast gives null when the recorded
        /// object is not of the cast type.
        /// </summary>
        public void RestoreState()
        {
            if (!ViewState.HasContent || LastPresentedViewModel == null) return;

            switch (LastPresentedViewModel.Type)
            {
                case BiddingInfoViewModelType.BidNow:
                case BiddingInfoViewModelType.BidNowConfirmation:
                    break;
                case BiddingInfoViewModelType.BuyNow:
                    NavigationService?.NavigateToBuyNowOnly(LastPresentedViewModel as BuyNowViewModel);
                    break;
                case BiddingInfoViewModelType.BidNowBuyNow:
                    NavigationService?.NavigateToBidNowBuyNow(LastPresentedViewModel as BidNowBuyNowViewModel);
                    break;
                case BiddingInfoViewModelType.BuyNowConfirmation:
                    NavigationService?.NavigateToBuyNowConfirmationView(LastPresentedViewModel as BuyNowConfirmationViewModel);
                    break;
                case BiddingInfoViewModelType.BuyNowWon:
                    NavigationService?.NavigateToBuyNowWonView(LastPresentedViewModel as BuyNowWonViewModel);
                    break;
                case BiddingInfoViewModelType.BiddingUpgrade:
                    NavigationService?.NavigateToBiddingUpgradeView(LastPresentedViewModel as BiddingUpgradeViewModel);
                    break;
                case BiddingInfoViewModelType.EnterLiveSale:
                    NavigationService?.NavigateToEnterLiveSale(LastPresentedViewModel as EnterLiveSaleViewModel);
                    break;
            }
        }

        /// <summary>
        /// Sets the state to content before navigating, so a later RestoreState accepts the
        /// recorded live-sale view model.
        /// </summary>
        public void OpenLiveSaleView(EnterLiveSaleViewModel enterLiveSaleViewModel)
        {
            ViewState.CurrentState = ViewState.State.Content;
            NavigationService?.NavigateToEnterLiveSale(enterLiveSaleViewModel);
            LastPresentedViewModel = enterLiveSaleViewModel;
        }

        public void OpenInvoiceView(OpenInvoiceViewModel viewModel)
        {
            ViewState.CurrentState = ViewState.State.Content;
            NavigationService?.NavigateToViewInvoice(viewModel);
            LastPresentedViewModel = viewModel;
        }

        #region IBuyNowViewModel.IListener

        /// <summary>
        /// The confirmation view model receives this object as its cancel listener and the caller's
        /// listener for success, plus the bid URL and the current bidding info.
        /// </summary>
        void BuyNowViewModel.IBuyNowViewModelListener.OnBuyNowTapped(BuyNowConfirmationViewModel.IBuyNowSuccessListener listener)
        {
            LogBuyNowTapped();
            var viewModel = new BuyNowConfirmationViewModel(_inventoryDetails.BidUrl, _biddingInfo, _biddingService, this, listener);
            NavigationService?.NavigateToBuyNowConfirmationView(viewModel);
            LastPresentedViewModel = viewModel;
        }

        #endregion

        #region IBuyNowConfirmationViewModel.IListener

        /// <summary>
        /// Cancelling builds a fresh BuyNowViewModel from the same bidding info rather than
        /// returning to an earlier instance.
        /// </summary>
        void BuyNowConfirmationViewModel.IBuyNowConfirmationViewModelListener.OnBuyNowConfirmationCancelled()
        {
            var viewModel = new BuyNowViewModel(_biddingInfo, this);
            NavigationService?.NavigateToBuyNowOnly(viewModel);
            LastPresentedViewModel = viewModel;
        }

        /// <summary>
        /// Logs before navigating, so the success event is sent even when NavigationService is
        /// null.
        /// </summary>
        void BuyNowConfirmationViewModel.IBuyNowSuccessListener.OnBuyNowSuccess()
        {
            LogBuyNowConfirmationSuccess();
            var buyNowWonViewModel = new BuyNowWonViewModel(this);
            NavigationService?.NavigateToBuyNowWonView(buyNowWonViewModel);
            LastPresentedViewModel = buyNowWonViewModel;
        }

        #endregion

        #region IBuyNowWonViewModel.IListener

        /// <summary>
        /// Hides the panel. LastPresentedViewModel still holds the won view model, but RestoreState
        /// returns early while no content is showing.
        /// </summary>
        void BuyNowWonViewModel.IBuyNowWonViewModelListener.OnBuyNowWonOkTapped() => ViewState.CurrentState = ViewState.State.NoContent;

        #endregion

        #region ITermsAndConditionsNeedAcceptingListener

        /// <summary>
        /// Navigates to the terms page without recording it in LastPresentedViewModel.
        /// </summary>
        void ITermsAndConditionsNeedAcceptingListener.OnTermsAndConditionsNeedAccepting(ITermsAndConditionsViewModel termsAndConditionsViewModel, string termsAndConditionsUrl)
        {
            _termsAndConditionsViewModel = termsAndConditionsViewModel;
            NavigationService?.NavigateToTermsAndConditions(new TermsAndConditionsViewInput(termsAndConditionsUrl));
        }

        #endregion

        #region IBiddingUpgradeViewModel.IListener

        void BiddingUpgradeViewModel.IBiddingUpgradeViewModelListener.OnUpgradeTapped()
        {
            LogBiddingUpgrade();
            _urlOpener.OpenUrl(_appConfiguration.UpgradeAccountLink);
        }

        #endregion

        /// <summary>
        /// Sets Loading before fetching. An ApiException switches to Error so that TryAgainCommand
        /// can reload, and exceptions of any other type propagate to the caller.
        /// </summary>
        private async System.Threading.Tasks.Task LoadBiddingInfoAsync()
        {
            ViewState.CurrentState = ViewState.State.Loading;
            try
            {
                _biddingInfo = await _biddingService.FetchBiddingInfoAsync(_inventoryDetails.BiddingInfoUrl);
                HandleBiddingInfoReceived();
            }
            catch (RequestCanceledDueToNoReauthException) { } // No reauth happened, this scenario is considered a success response.
            catch (ApiException)
            {
                ViewState.CurrentState = ViewState.State.Error;
            }
        }

        /// <summary>
        /// Content is set first and then overridden to NoContent for unavailable lots or sales; a
        /// user who cannot bid gets the upgrade panel whatever the view type.
        /// </summary>
        private void HandleBiddingInfoReceived()
        {
            ViewState.CurrentState = ViewState.State.Content;

            // Any lot that is not Available, or any sale that is not InProgress, shows no bidding panel,
            // whatever the user's permissions or the view type.
            if (_biddingInfo.LotStatus != LotStatus.Available || _biddingInfo.SaleStatus != SaleStatus.InProgress)
            {
                ViewState.CurrentState = ViewState.State.NoContent;
            }
            else if (!_biddingInfo.UserCanPlaceBid)
            {
                var biddingUpgradeViewModel = new BiddingUpgradeViewModel(this);
                NavigationService?.NavigateToBiddingUpgradeView(biddingUpgradeViewModel);
                LastPresentedViewModel = biddingUpgradeViewModel;
            }
            else
            {
                // BuyNowOnly and BidNowBuyNow both navigate to the buy-now-only view with a
                // BuyNowViewModel. BidNowOnly's view model gets no listener and is not recorded.
                // Any other view type leaves Content set with nothing navigated.
                switch (_biddingInfo.BiddingViewType)
                {
                    case BiddingViewType.BuyNowOnly:
                        var buyNowViewModel = new BuyNowViewModel(_biddingInfo, this);
                        NavigationService?.NavigateToBuyNowOnly(buyNowViewModel);
                        LastPresentedViewModel = buyNowViewModel;
                        break;
                    case BiddingViewType.BidNowOnly:
                        NavigationService?.NavigateToBidNowOnly(new BidNowViewModel(_biddingInfo, _biddingService));
                        break;
                    case BiddingViewType.BidNowBuyNow:
                        var bidNowBuyNowViewModel = new BuyNowViewModel(_biddingInfo, this);
                        NavigationService?.NavigateToBuyNowOnly(bidNowBuyNowViewModel);
                        LastPresentedViewModel = bidNowBuyNowViewModel;
                        break;
                }
            }
        }

        private void LogBuyNowTapped()
        {
            _analyticsLogger.LogAction(BuyNowTappedAction, CreateBuyNowParameters());
        }

        private void LogBuyNowConfirmationSuccess()
        {
            _analyticsLogger.LogAction(BuyNowConfirmationSuccessAction, CreateBuyNowParameters());
        }

        private void LogBiddingUpgrade()
        {
            _analyticsLogger.LogAction(BiddingUpgradeAction);
        }

        /// <summary>
        /// Needs both the inventory details and the fetched bidding info; the keys are the
        /// analytics parameter names sent with both buy-now actions.
        /// </summary>
        private Dictionary<string, string> CreateBuyNowParameters()
        {
            return new Dictionary<string, string>
            {
                { "saleID_current", _inventoryDetails.SaleDetails.SaleCode },
                { "lotID_current", _inventoryDetails.LotDetails.LotNumber },
                { "VRM_current", _inventoryDetails.VehicleDetails.VehicleDescriptionItems.RegistrationNumber() },
                { "bid_price", _biddingInfo.GetFormattedBuyNowPrice() }
            };
        }
    }
}
