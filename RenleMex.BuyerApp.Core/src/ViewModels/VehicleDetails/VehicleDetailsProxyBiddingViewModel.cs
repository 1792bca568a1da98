/*
 * Drives the proxy-bid cell of a vehicle details screen: it loads proxy bidding info for the
 * inventory item through the bidding service and moves a view state between loading, place, view,
 * update and error. After most state changes it calls a height listener so the host can re-measure
 * the cell. Service amounts are divided by 100 before display or input and multiplied back when a
 * bid is built. A tapped bid is checked against the increment, then handed with a placing delegate
 * to the bidding info view model for confirmation, whose outcome returns through the listener
 * callbacks. Tracking service events keep a local tracked flag, so a successful bid only tracks
 * the vehicle when it is not already tracked.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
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
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails.Bidding;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails
{
    /// <summary>
    /// Implements the confirmation listener so the confirmation flow started in OnProxyBidTapped
    /// reports success, failure and disposal back here.
    /// </summary>
    public class VehicleDetailsProxyBiddingViewModel : ViewModelBase, IVehicleDetailsCellViewModel, BidConfirmationViewModel.IBidConfirmationListener
    {
        /// <summary>
        /// Implemented by the host so it can re-measure this cell when the shown content, such as
        /// the state or a warning, changes height.
        /// </summary>
        public interface IProxyBiddingHeightChangedListener
        {
            void OnProxyBiddingHeightChanged();
        }

        private const string ProxyBidTappedAction = "Proxy_Bid";
        private const string ProxyBidConfirmationSuccessAction = "Proxy_Bid_Confirmation";
        /// <summary>
        /// Service amounts are in hundredths: an amount of 150000 is shown and entered as 1500, and
        /// an entered 1500 is sent back as 150000 in a ProxyBid.
        /// </summary>
        private const int CurrencyMultiplier = 100;

        private readonly IBiddingService _biddingService;
        private ITrackingService _trackingService;
        private InventoryDetails _inventoryDetails;
        private ProxyBiddingInfo _proxyBiddingInfo;
        private BiddingInfoViewModel _biddingInfoViewModel;
        private IProxyBiddingHeightChangedListener _heightChangedListener;
        private IAppConfiguration _appConfiguration;
        private IAnalyticsLogger _analyticsLogger;
        private Action<string> _upgradeAccountDelegate;
        private BiddingInfoViewModel.IBiddingInfoViewModelContainer _biddingInfoViewModelContainer;
        private ITermsAndConditionsNeedAcceptingListener _termsAndConditionsNeedAcceptingListener;

        /// <summary>
        /// Starts true so the bid command is usable as soon as an amount exists; it is set false
        /// while a warning is shown and reset on any amount edit.
        /// </summary>
        private bool _enablePlacingAProxyBid = true;
        private string _bidWarningText;
        /// <summary>
        /// Built in OnProxyBidTapped before confirmation starts; PlaceProxyBid sends its amount,
        /// and the success callback copies it into the loaded info as the current bid.
        /// </summary>
        private ProxyBid _currentlyConfirmingProxyBid;
        private VehicleDetailsViewInput _input;

        public ProxyBiddingViewState ViewState { get; } = new ProxyBiddingViewState();

        public VehicleDetailsProxyBiddingViewModel(
            IBiddingService biddingService,
            ITrackingService trackingService,
            BiddingInfoViewModel biddingInfoViewModel,
            IProxyBiddingHeightChangedListener heightChangedListener,
            BiddingInfoViewModel.IBiddingInfoViewModelContainer biddingInfoViewModelContainer,
            IAppConfiguration appConfiguration,
            IAnalyticsLogger analyticsLogger,
            VehicleDetailsViewInput input,
            Action<string> upgradeAccountDelegate)
        {
            _biddingService = biddingService;
            _trackingService = trackingService;
            // The tracking service raises these events for every vehicle, so each handler compares
            // registration numbers before touching IsVehicleTracked.
            _trackingService.TrackError += TrackError;
            _trackingService.TrackSuccessful += TrackSuccessful;
            _trackingService.UntrackError += UntrackError;
            _trackingService.UntrackSuccessful += UntrackSuccessful;
            // Stays Loading until LoadProxyBiddingInfo supplies inventory details and the fetch
            // completes.
            ViewState.CurrentState = ProxyBiddingViewState.State.Loading;
            _appConfiguration = appConfiguration;
            _analyticsLogger = analyticsLogger;
            _upgradeAccountDelegate = upgradeAccountDelegate;
            _biddingInfoViewModel = biddingInfoViewModel;

            EditProxyBidCommand = new RelayCommand(OnEditProxyBidTapped);
            // Executable only when an amount is entered and placing is enabled; the
            // EnablePlacingAProxyBid setter raises CanExecuteChanged to refresh it.
            ProxyBidCommand = new RelayCommand(OnProxyBidTapped, CanPlaceProxyBid);
            CancelEditingCommand = new RelayCommand(OnCancelTapped);
            ErrorStateRetryCommand = new RelayCommand(async () => await LoadProxyBiddingInfoAsync());

            BidInputViewModel = new BidInputViewModel();
            // Any edit of the amount clears a previous warning and re-enables placing, so a
            // rejected bid can be retried after changing it.
            BidInputViewModel.WeakAmountChanged += OnUserAmountChanged;

            // The bidding info view model also handles terms acceptance, used when a failed bid
            // says terms need accepting.
            _termsAndConditionsNeedAcceptingListener = _biddingInfoViewModel;
            _heightChangedListener = heightChangedListener;

            _biddingInfoViewModelContainer = biddingInfoViewModelContainer;
            _input = input;
            // Seeded from the navigation input, then kept current by the tracking event handlers.
            IsVehicleTracked = _input.IsTracked;
        }

        public BidInputViewModel BidInputViewModel { get; }

        public string LoadingTitle => AppResources.BiddingInfoLoadingTitle;
        public string LoadingMessage => AppResources.BiddingInfoLoadingSubtitle;
        public RelayCommand EditProxyBidCommand { get; }
        public RelayCommand ProxyBidCommand { get; }
        public RelayCommand CancelEditingCommand { get; }

        public RelayCommand ErrorStateRetryCommand { get; }
        public bool ShouldDisplayRetryMessageOnErrorState { get; private set; }
        public string ErrorStateActionButtonTitle => AppResources.TryAgain;
        public string ErrorStateMessage { get; private set; }
        public string ProxyBidTooLowErrorMessage => AppResources.ProxyBidTooLowErrorMessage;

        public string Title => AppResources.BuyingOptionsTitle;
        public string ProxyBidTitle => AppResources.ProxyBidTitle;
        public VehicleDetailsCellType Type => VehicleDetailsCellType.ProxyBidding;

        public string ProxyBidStatus => AppResources.ProxyBidStatusNoBid;
        /// <summary>
        /// With no loaded info or no bid, null propagates through the division and the formatter
        /// receives null.
        /// </summary>
        public string CurrentProxyBidStatus => string.Format(AppResources.ProxyBidStatusCurrentBid, MoneyAmountFormatter.FormatMoneyAmount((_proxyBiddingInfo?.ProxyBid?.Amount / CurrencyMultiplier)));

        public string IncrementLabel => string.Format(AppResources.BidNowIncrementLabel, MoneyAmountFormatter.FormatMoneyAmount(_proxyBiddingInfo?.BidIncrement / CurrencyMultiplier));

        public string ProxyBidButtonTitle => _proxyBiddingInfo?.UserCanPlaceBid == true ? AppResources.ProxyBidButtonTitle : AppResources.UpgradeAccountButton;
        public string UpdateProxyBidButtonTitle => AppResources.UpdateProxyBidButton;
        public string CancelProxyBidUpdateButtonTitle => AppResources.Cancel;

        public string CurrentProxyBidTitle => AppResources.CurrentProxyBidTitle;

        public bool UserHasNoBuyingRights => _proxyBiddingInfo?.UserCanPlaceBid == false;

        public string EditProxyBidButtonTitle => _proxyBiddingInfo?.UserCanPlaceBid == true ? AppResources.EditProxyBidButtonTitle : AppResources.UpgradeAccountButton;
        public string MyCurrentProxyBid => MoneyAmountFormatter.FormatMoneyAmount((_proxyBiddingInfo?.ProxyBid?.Amount / CurrencyMultiplier));

        public bool ShouldDisplayBidWarningMessage => !string.IsNullOrEmpty(BidWarningText);

        /// <summary>
        /// True when the entered amount is not a multiple of the increment in whole units: 1050
        /// against an increment of 10000/100 = 100 leaves 50, so it is invalid. If either side is
        /// null the lifted % gives null, which is unequal to 0, so the bid also counts as invalid.
        /// </summary>
        public bool InvalidBid => MyMaxProxyBidAmount % (_proxyBiddingInfo?.BidIncrement / CurrencyMultiplier) != 0;

        public bool ShouldDisplayVehicleNotFoundError { get; private set; }

        public string BidWarningText
        {
            get => _bidWarningText;
            private set
            {
                // ShouldDisplayBidWarningMessage derives from this text, so it is raised here as
                // well.
                Set(ref _bidWarningText, value);
                RaisePropertyChanged(nameof(ShouldDisplayBidWarningMessage));
            }
        }

        public bool EnablePlacingAProxyBid
        {
            get => _enablePlacingAProxyBid;
            set
            {
                Set(ref _enablePlacingAProxyBid, value);
                // Without this raise the bound button would keep its old enabled state.
                ProxyBidCommand.RaiseCanExecuteChanged();
            }
        }
        public string RecommendedBidAmount => FormatRecommendedBidAmount();

        public string InvalidBidWarningText => string.Format(AppResources.InvalidBidWarningText, MoneyAmountFormatter.FormatMoneyAmount(_proxyBiddingInfo?.BidIncrement / CurrencyMultiplier), RecommendedBidAmount);

        /// <summary>
        /// Reads and writes the input view model's amount; assigning null stores 0 instead.
        /// </summary>
        private decimal? MyMaxProxyBidAmount
        {
            get => BidInputViewModel.Amount;
            set => BidInputViewModel.Amount = value ?? default(decimal);
        }

        private bool IsVehicleTracked { get; set; }

        /// <summary>
        /// Stores the details before loading because LoadProxyBiddingInfoAsync, and any later
        /// retry, read the info URL from _inventoryDetails.
        /// </summary>
        public async void LoadProxyBiddingInfo(InventoryDetails inventoryDetails)
        {
            _inventoryDetails = inventoryDetails;
            _biddingInfoViewModel?.UpdateInventoryDetails(inventoryDetails);
            await LoadProxyBiddingInfoAsync();
        }

        /// <summary>
        /// Only a response whose IsSuccess is true changes anything; the bid then becomes the
        /// current bid, the cell switches to ViewProxyBid and the container returns to its default
        /// view.
        /// </summary>
        public async void OnBidConfirmationTaskSucceeded(object response)
        {
            if ((response as BidResponse).IsSuccess)
            {
                LogProxyBidConfirmationSuccess();
                _proxyBiddingInfo.ProxyBid = _currentlyConfirmingProxyBid;
                RaisePropertyChanged(nameof(CurrentProxyBidStatus));
                RaisePropertyChanged(nameof(MyCurrentProxyBid));
                ViewState.CurrentState = ProxyBiddingViewState.State.ViewProxyBid;
                _heightChangedListener.OnProxyBiddingHeightChanged();
                RaisePropertyChanged(nameof(ViewState));
                _biddingInfoViewModelContainer?.OpenDefaultBiddingInfoView();

                try
                {
                    // The flag is not set here; it changes through the TrackSuccessful event, and
                    // an ApiException from tracking is swallowed so it cannot undo the shown bid.
                    if (!IsVehicleTracked)
                    {
                        await _trackingService.TrackVehicleAsync(_inventoryDetails.VehicleDetails.VehicleDescriptionItems.RegistrationNumber(), _inventoryDetails.VehicleDetails.InventoryData?.InventoryId);
                    }
                }
                catch (ApiException)
                {
                }
            }
        }

        /// <summary>
        /// Only ApiResponseException bodies are examined, deserialized as BidResponse: terms
        /// acceptance is checked first, then the too-low reason. Any exception from deserialization
        /// or a missing member is swallowed by the bare catch.
        /// </summary>
        public async void OnBidConfirmationTaskFailed(Exception e, BidConfirmationViewModel bidConfirmationViewModel)
        {
            if (e is ApiResponseException apiResponseException)
            {
                try
                {
                    var errorResponse = await apiResponseException.GetDeserializedBody<BidResponse>();

                    if (errorResponse.TermsAndConditionsAcceptanceStatus.NeedAccepting)
                    {
                        _termsAndConditionsNeedAcceptingListener.OnTermsAndConditionsNeedAccepting(bidConfirmationViewModel, errorResponse.TermsAndConditionsAcceptanceStatus.Link);
                    }
                    else if (errorResponse.ValidationError.Reason.Equals(AppResources.ProxyBidTooLowErrorReason))
                    {
                        // Extra is the server's minimum in hundredths: 250000 shows and sets 2500
                        // as the input minimum. Placing stays disabled until the user edits the
                        // amount.
                        BidWarningText = string.Format(AppResources.ProxyBidTooLowErrorMessage, MoneyAmountFormatter.FormatMoneyAmount(errorResponse.ValidationError.Extra / CurrencyMultiplier));
                        _heightChangedListener.OnProxyBiddingHeightChanged();
                        EnablePlacingAProxyBid = false;
                        _biddingInfoViewModelContainer?.OpenDefaultBiddingInfoView();
                        BidInputViewModel.MinimumValue = errorResponse.ValidationError.Extra / CurrencyMultiplier;
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Called when confirmation is closed without a result, returning the container to its
        /// default view.
        /// </summary>
        public void OnBidConfirmationDisposed()
        {
            _biddingInfoViewModelContainer?.OpenDefaultBiddingInfoView();
        }

        public void OnVehicleNotFound()
        {
            // Sets a not-found flag instead of the retry flag, so the error view can show its own
            // message.
            ErrorStateMessage = AppResources.VehicleNotAvailable;
            ShouldDisplayVehicleNotFoundError = true;
            ViewState.CurrentState = ProxyBiddingViewState.State.Error;
            _heightChangedListener.OnProxyBiddingHeightChanged();
        }

        /// <summary>
        /// Track and untrack results set the flag to the outcome: a failed track leaves it
        /// untracked, a failed untrack leaves it tracked.
        /// </summary>
        private void TrackSuccessful(object sender, TrackEventArgs e)
        {
            if (e.RegistrationNumber == _input.RegistrationNumber)
            {
                IsVehicleTracked = true;
            }
        }

        private void TrackError(object sender, TrackEventArgs e)
        {
            if (e.RegistrationNumber == _input.RegistrationNumber)
            {
                IsVehicleTracked = false;
            }
        }

        private void UntrackSuccessful(object sender, UntrackEventArgs e)
        {
            if (e.RegistrationNumber == _input.RegistrationNumber)
            {
                IsVehicleTracked = false;
            }
        }

        private void UntrackError(object sender, UntrackEventArgs e)
        {
            if (e.RegistrationNumber == _input.RegistrationNumber)
            {
                IsVehicleTracked = true;
            }
        }

        /// <summary>
        /// Users with buying rights get the update state seeded from the loaded info; others are
        /// sent to the upgrade account link.
        /// </summary>
        private void OnEditProxyBidTapped()
        {
            if (_proxyBiddingInfo.UserCanPlaceBid)
            {
                ViewState.CurrentState = ProxyBiddingViewState.State.UpdateProxyBid;
                BidInputViewModel.SetupWithProxyBiddingInfo(_proxyBiddingInfo);
                RaisePropertyChanged(nameof(UserHasNoBuyingRights));
            }
            else
            {
                _upgradeAccountDelegate?.Invoke(_appConfiguration.UpgradeAccountLink);
            }
        }

        private void LogProxyBidTapped()
        {
            _analyticsLogger.LogAction(ProxyBidTappedAction, CreateProxyBidParameters());
        }

        private void LogProxyBidConfirmationSuccess()
        {
            _analyticsLogger.LogAction(ProxyBidConfirmationSuccessAction, CreateProxyBidParameters());
        }

        /// <summary>
        /// Shows Loading, fetches the info, then picks ViewProxyBid when a bid exists or
        /// PlaceProxyBid otherwise. A cancelled reauth leaves the cell in Loading.
        /// </summary>
        private async Task LoadProxyBiddingInfoAsync()
        {
            ViewState.CurrentState = ProxyBiddingViewState.State.Loading;
            _heightChangedListener.OnProxyBiddingHeightChanged();

            try
            {
                _proxyBiddingInfo = await _biddingService.FetchProxyBiddingInfoAsync(_inventoryDetails.ProxyBiddingInfoUrl);
                BidInputViewModel.SetupWithProxyBiddingInfo(_proxyBiddingInfo);
                RaisePropertyChanged(nameof(UserHasNoBuyingRights));
                ViewState.CurrentState = _proxyBiddingInfo.ProxyBid != null ? ProxyBiddingViewState.State.ViewProxyBid : ProxyBiddingViewState.State.PlaceProxyBid;
                _heightChangedListener.OnProxyBiddingHeightChanged();
            }
            catch (RequestCanceledDueToNoReauthException)
            {
            }
            catch (ApiResponseException internalServerErrorException) when (internalServerErrorException.HttpResponse.StatusCode == HttpStatusCode.InternalServerError)
            {
                ErrorStateMessage = AppResources.ProxyBiddingErrorStateMessageInternalServerError;
                ShouldDisplayRetryMessageOnErrorState = true;
                ViewState.CurrentState = ProxyBiddingViewState.State.Error;
                _heightChangedListener.OnProxyBiddingHeightChanged();
            }
            catch (ApiException)
            {
                ErrorStateMessage = AppResources.ProxyBiddingErrorStateMessage;
                ShouldDisplayRetryMessageOnErrorState = false;
                ViewState.CurrentState = ProxyBiddingViewState.State.Error;
                _heightChangedListener.OnProxyBiddingHeightChanged();
            }
        }

        private void OnProxyBidTapped()
        {
            if (_proxyBiddingInfo.UserCanPlaceBid)
            {
                LogProxyBidTapped();
                // BidWarningText is set first because ShouldDisplayBidWarningMessage is read back
                // from it just below.
                BidWarningText = InvalidBid ? InvalidBidWarningText : string.Empty;
                _heightChangedListener.OnProxyBiddingHeightChanged();

                if (!ShouldDisplayBidWarningMessage)
                {
                    EnablePlacingAProxyBid = true;
                    // The (int) cast drops any fraction before scaling: 1500.75 becomes 1500, then
                    // 150000.
                    _currentlyConfirmingProxyBid = new ProxyBid { Amount = (int)BidInputViewModel.Amount * CurrencyMultiplier, CurrencyCode = _proxyBiddingInfo.CurrencyCode };
                    // Passes the amount in whole units, the placing delegate and this view model
                    // as listener for the confirmation result.
                    _biddingInfoViewModel.OnPlaceProxyBidTapped(_currentlyConfirmingProxyBid.Amount / CurrencyMultiplier, PlaceProxyBid, this);
                }
                else
                {
                    EnablePlacingAProxyBid = false;
                }
            }
            else
            {
                _upgradeAccountDelegate?.Invoke(_appConfiguration.UpgradeAccountLink);
            }
        }

        private void OnCancelTapped()
        {
            // Leaves the edited input amount as it was and returns to showing the current bid.
            ViewState.CurrentState = ProxyBiddingViewState.State.ViewProxyBid;
        }

        private async Task<object> PlaceProxyBid()
        {
            // Last second of the sale end day: a sale ending at 14:30 gives that day's midnight,
            // plus one day, minus one second, so 23:59:59.
            DateTime endDate = _inventoryDetails.SaleDetails.SaleEndDate.Date.AddDays(1).AddSeconds(-1);
            // The stored bid amount is converted back to whole units for the request.
            return await _biddingService.PlaceProxyBidAsync(_inventoryDetails.ProxyBidUrl, _currentlyConfirmingProxyBid.Amount / CurrencyMultiplier, _input.RegistrationNumber, _proxyBiddingInfo.CurrencyCode, _inventoryDetails.VehicleDetails.SignificantFields, endDate);
        }

        /// <summary>
        /// Rounds the entered amount up to the next increment: 1050 with increment 100 leaves 50,
        /// so the suggestion is 1100. If that exceeds MaximumValue it steps back one increment to
        /// 1000. An amount already on a multiple is pushed to the next one, but this text is only
        /// shown for invalid bids.
        /// </summary>
        private string FormatRecommendedBidAmount()
        {
            var bidIncrement = _proxyBiddingInfo?.BidIncrement / CurrencyMultiplier;
            var modulo = MyMaxProxyBidAmount % bidIncrement;
            var diffToNextIncrement = bidIncrement - modulo;
            var potentialProxyBidAmount = MyMaxProxyBidAmount + diffToNextIncrement;

            if (potentialProxyBidAmount > BidInputViewModel.MaximumValue)
            {
                return MoneyAmountFormatter.FormatMoneyAmount(MyMaxProxyBidAmount - bidIncrement + diffToNextIncrement);
            }
            else
            {
                return MoneyAmountFormatter.FormatMoneyAmount(MyMaxProxyBidAmount + diffToNextIncrement);
            }
        }

        private bool CanPlaceProxyBid()
        {
            // Null means nothing is entered; a shown warning disables placing through
            // EnablePlacingAProxyBid.
            return MyMaxProxyBidAmount != null && EnablePlacingAProxyBid;
        }

        private void OnUserAmountChanged(object sender, EventArgs e)
        {
            BidWarningText = string.Empty;
            EnablePlacingAProxyBid = true;
        }

        /// <summary>
        /// Analytics parameters for both logged actions; bid_price is the entered whole-unit
        /// amount, an empty string when none is set.
        /// </summary>
        private Dictionary<string, string> CreateProxyBidParameters()
        {
            return new Dictionary<string, string>()
            {
                {"saleID_current", _inventoryDetails.SaleDetails.SaleCode},
                {"lotID_current", _inventoryDetails.LotDetails.LotNumber},
                {"VRM_current", _inventoryDetails.VehicleDetails.VehicleDescriptionItems.RegistrationNumber()},
                {"bid_price", BidInputViewModel.Amount.ToString()}
            };
        }
    }
}
