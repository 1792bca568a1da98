/*
 * Drives the buying-options cell of the vehicle details screen. LoadBiddingInfo stores the
 * inventory details, fetches bidding info and moves ViewState from Loading to Content, NoContent
 * or Error, while the shared _biddingInfo feeds every label, warning and validity check. On Bid
 * Now, the amount typed into BidInputViewModel is checked against the current bid, starting bid,
 * buy-now price and increment, and only then handed to the BiddingInfoViewModel. Once a bid
 * response arrives, it refreshes the same state and tracks the vehicle unless tracking events have
 * already marked it as tracked. The tap handlers and analytics expect _biddingInfo and
 * _inventoryDetails to be set by loading or a bid response first.
 */
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Configuration;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails.Bidding;
using RenleMex.BuyerApp.Core.Views;
using RenleMex.BuyerApp.Core.Views.Navigation;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using System.Threading.Tasks;
using System;
using System.Globalization;
using RenleMex.ApiClient;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails
{
    /// <summary>
    /// As a bid-now confirmation listener it is told of the outcome through
    /// OnBidNowConfirmationCancelled and OnBidNowResponse.
    /// </summary>
    public class VehicleDetailsBuyingOptionsViewModel : ViewModelBase, IVehicleDetailsCellViewModel, BidNowConfirmationViewModel.IBidNowConfirmationViewModelListener
    {
        private const string BidNowTappedAction = "Bid_Now";
        private const string BidNowConfirmationSuccessAction = "Bid_Now_Confirmation";
        private readonly IBiddingService _biddingService;
	    private readonly IAnalyticsLogger _analyticsLogger;
		
		/// <summary>
		/// Decides whether the cell shows loading texts, the error with retry, or the buying
		/// options.
		/// </summary>
		public ViewState ViewState { get; } = new ViewState();

        private InventoryDetails _inventoryDetails;
	    private BiddingInfo _biddingInfo;
        private IBuyingOptionsHeightChangedListener _heightChangedListener;
        private BiddingInfoViewModel _biddingInfoViewModel;
        private IAppConfiguration _appConfiguration;
        private Action<string> _upgradeAccountDelegate;
        private Action _retryLoadingBuyingOptionsDelegate;
        private string _bidWarningText;
	    /// <summary>
	    /// Starts true, so BidNowCommand can run as soon as an amount exists; it becomes false only
	    /// after a rejected bid.
	    /// </summary>
	    private bool _enableBidding = true;
	    private ITrackingService _trackingService;
	    private VehicleDetailsViewInput _input;

		public VehicleDetailsBuyingOptionsViewModel(
			IBiddingService biddingService, 
			IAnalyticsLogger analyticsLogger, 
			BiddingInfoViewModel biddingInfoViewModel, 
			IBuyingOptionsHeightChangedListener heightChangedListener, 
			Action<string> upgradeAccountDelegate, 
			Action retryLoadingBuyingOptionsDelegate, 
			IAppConfiguration appConfiguration,
            ITrackingService trackingService,
            VehicleDetailsViewInput input) {
	        _biddingService = biddingService;
	        _analyticsLogger = analyticsLogger;

	        // The cell shows the loading texts from construction until LoadBiddingInfo finishes.
	        ViewState.CurrentState = ViewState.State.Loading;
		    _appConfiguration = appConfiguration;
		    _upgradeAccountDelegate = upgradeAccountDelegate;
		    _retryLoadingBuyingOptionsDelegate = retryLoadingBuyingOptionsDelegate;

            RetryLoadingBuyingOptionsCommand = new RelayCommand(OnRetryLoadingBuyingOptionsTapped);
            BuyNowCommand = new RelayCommand(OnBuyNowTapped);
	        // CanPlaceBid is re-queried only when EnableBidding changes, since its setter calls
	        // RaiseCanExecuteChanged.
	        BidNowCommand = new RelayCommand(OnBidNowTapped, CanPlaceBid);

	        _biddingInfoViewModel = biddingInfoViewModel;
            _heightChangedListener = heightChangedListener;
            
            BidInputViewModel = new BidInputViewModel();
            // Any edit of the amount clears the warning and re-enables bidding through
            // OnUserAmountChanged.
            BidInputViewModel.WeakAmountChanged += OnUserAmountChanged;

            _trackingService = trackingService;
            // These handlers keep IsVehicleTracked in line with track and untrack results for this
            // vehicle's registration.
            _trackingService.TrackError += TrackError;
            _trackingService.TrackSuccessful += TrackSuccessful;
            _trackingService.UntrackError += UntrackError;
            _trackingService.UntrackSuccessful += UntrackSuccessful;
            _input = input;
            IsVehicleTracked = _input.IsTracked;
		}

        #region Analytics

        private void LogBidNowTapped()
        {
	        _analyticsLogger.LogAction(BidNowTappedAction, CreateBidNowParameters());
        }

        private void LogBidNowConfirmationSuccess()
        {
	        _analyticsLogger.LogAction(BidNowConfirmationSuccessAction, CreateBidNowParameters());
        }

        /// <summary>
        /// Reads _inventoryDetails and the amount currently typed in, so it is only meaningful
        /// after LoadBiddingInfo has run.
        /// </summary>
        private Dictionary<string, string> CreateBidNowParameters()
        {
	        return new Dictionary<string, string>()
	        {
		        { "saleID_current", _inventoryDetails.SaleDetails.SaleCode },
		        { "lotID_current", _inventoryDetails.LotDetails.LotNumber },
				{ "VRM_current", _inventoryDetails.VehicleDetails.VehicleDescriptionItems.RegistrationNumber() },
				{ "bid_price", MyMaxProxyBidAmount.FormatMoneyAmount() },
	        };
        }

        #endregion

	    public BidInputViewModel BidInputViewModel { get; }

        #region View state

        public string LoadingTitle => AppResources.BiddingInfoLoadingTitle;
        public string LoadingMessage => AppResources.BiddingInfoLoadingSubtitle;

        /// <summary>
        /// After OnVehicleNotFound the error view shows the vehicle-not-available title instead of
        /// the loading-failure title.
        /// </summary>
        public string ErrorTitle => ShouldDisplayVehicleNotFoundError ? AppResources.VehicleNotAvailable : AppResources.BiddingInfoErrorTitle;
        public string RetryLoadingBuyingOptionsButtonTitle => AppResources.TryAgain;

        public string BidTooHighWarningText
        {
            get
            {
                if (!VehicleIsBidNowBuyNow)
                {
                    return string.Empty;
                }

                return string.Format(AppResources.BidTooHighWarningText, _biddingInfo?.BuyNowPrice.FormatMoneyAmount());
            }
        }

        public string BidTooLowWarningText => AppResources.BidTooLowWarningText;
        
        public string BidWarningText
        {
            get { return _bidWarningText; }
            private set
            {
                // Set raises the change for BidWarningText without a messenger broadcast; the
                // derived ShouldDisplayBidWarningMessage has no setter, so it is raised by hand.
                Set(ref _bidWarningText, value, broadcast: false);
                RaisePropertyChanged(nameof(ShouldDisplayBidWarningMessage));
            }
        }

        public string RecommendedBidAmount => FormatRecommendedBidAmount();

        /// <summary>
        /// With an increment of 100 and an entered 1250, the text shows 100 and a recommended 1300
        /// (see FormatRecommendedBidAmount).
        /// </summary>
        public string InvalidBidWarningText => string.Format(AppResources.InvalidBidWarningText, (_biddingInfo?.BidIncrement).FormatMoneyAmount(), RecommendedBidAmount);

        #endregion

        #region Commands

        public RelayCommand RetryLoadingBuyingOptionsCommand { get; }
        public RelayCommand BuyNowCommand { get; }
	    public RelayCommand BidNowCommand { get; set; }

	    #endregion

	    public bool HasBuyNow => VehicleIsBuyNowOnly || VehicleIsBidNowBuyNow;
	    public bool HasBidNow => VehicleIsBidNowOnly || VehicleIsBidNowBuyNow;
	    public bool ShouldDisplayBidWarningMessage => !string.IsNullOrEmpty(BidWarningText);

        /// <summary>
        /// CurrentBidAmount falls back to the starting bid, so with a current bid of 5000 an entry
        /// of 4900 is too low. A lifted comparison with null is false, so an empty amount or
        /// missing info is never too low.
        /// </summary>
        public bool BidIsTooLow => MyMaxProxyBidAmount < CurrentBidAmount || MyMaxProxyBidAmount < _biddingInfo?.StartingBidAmount;

        public bool BidIsTooHigh
        {
            get
            {
                if (VehicleIsBidNowBuyNow)
                {
                    // Reaching the buy-now price counts as too high: with a buy-now price of
                    // 10000, an entry of 10000 is rejected.
                    return MyMaxProxyBidAmount >= _biddingInfo?.BuyNowPrice;
                }

                return false;
            }
        }

        /// <summary>
        /// An off-increment amount only counts when it is neither too low nor too high. Example:
        /// increment 100, amount 1250 gives 1250 % 100 = 50, so the bid is invalid.
        /// </summary>
        public bool InvalidBid => MyMaxProxyBidAmount % _biddingInfo?.BidIncrement != 0 && !BidIsTooLow && !BidIsTooHigh;

        public bool ShouldDisplayVehicleNotFoundError { get; private set; }

	    #region View model cell properties

	    public string Title => AppResources.BuyingOptionsTitle;

        public string BuyNowLabelText => AppResources.SaleChannelBuyNow;
        public string BidNowLabelText => AppResources.SaleChannelBidNow;
        /// <summary>
        /// Without buying rights, or before bidding info exists, the button reads as an upgrade
        /// prompt and a tap opens the upgrade link.
        /// </summary>
        public string BuyNowButtonText =>  (_biddingInfo?.UserCanPlaceBid ?? false)
            ? string.Format(AppResources.BuyNowButtonTitle, _biddingInfo?.BuyNowPrice.FormatMoneyAmount())
            : AppResources.UpgradeAccountButton;

        public string BidNowButtonText => (_biddingInfo?.UserCanPlaceBid ?? false) ? SetProxyBidButtonText() : AppResources.UpgradeAccountButton;

        public VehicleDetailsCellType Type => VehicleDetailsCellType.BuyingOptions;

	    public string CurrentBidStatus => _biddingInfo?.GetFormattedUserBidStatus();
	    public string CurrentBidReserveStatus => (_biddingInfo?.ReserveMet ?? false) ? $"({AppResources.ReserveStatusMet})" : $"({AppResources.ReserveStatusNotMet})";
	    public bool ReserveMet => _biddingInfo?.ReserveMet ?? false;

	    public string FormattedCurrentBidAmount => CurrentBidAmount.FormatMoneyAmount();

        /// <summary>
        /// Compared with false so that missing bidding info does not count as having no rights;
        /// only an explicit false does.
        /// </summary>
        public bool UserHasNoBuyingRights => _biddingInfo?.UserCanPlaceBid == false;

	    #endregion

	    /// <summary>
	    /// Proxies the amount held by BidInputViewModel; assigning null stores 0.
	    /// </summary>
	    private decimal? MyMaxProxyBidAmount
        {
            get { return BidInputViewModel.Amount; }
            set { BidInputViewModel.Amount = value ?? 0; }
        }

        /// <summary>
        /// Shows the starting bid until a bid above zero exists: a current bid of 0 with a starting
        /// bid of 500 gives 500.
        /// </summary>
        private decimal? CurrentBidAmount => _biddingInfo?.CurrentBidAmount > 0 ? _biddingInfo?.CurrentBidAmount : _biddingInfo?.StartingBidAmount;
        private bool VehicleIsBidNowBuyNow => _biddingInfo?.BiddingViewType == BiddingViewType.BidNowBuyNow;
	    private bool VehicleIsBidNowOnly => _biddingInfo?.BiddingViewType == BiddingViewType.BidNowOnly;
	    private bool VehicleIsBuyNowOnly => _biddingInfo?.BiddingViewType == BiddingViewType.BuyNowOnly;

        public string MyMaxProxyBidText => FormatMyMaxProxyBid();

        public string IncrementLabel => string.Format(AppResources.BidNowIncrementLabel, (_biddingInfo?.BidIncrement).FormatMoneyAmount());
        
	    public bool EnableBidding
	    {
	        get => _enableBidding;
	        set
	        {
	            Set(ref _enableBidding, value);
	            // Lets the bound Bid Now button re-read CanPlaceBid straight away.
	            BidNowCommand.RaiseCanExecuteChanged();
	        }
	    }

        /// <summary>
        /// Set from the input, then changed only by tracking events; OnBidNowResponse reads it to
        /// decide whether to track.
        /// </summary>
        private bool IsVehicleTracked {get; set;}

        /// <summary>
        /// Keeps digits and the decimal point, so "£1,250" becomes 1250 and "12.50" gives 12.50.
        /// With no digits TryParse fails and the amount becomes 0.
        /// </summary>
        public void ConvertMyMaxBid(string value)
        {
            decimal convertedNumber;
            // Only digits and dots survive, so "-50" gives 50, and two dots such as "1.2.3" make
            // TryParse fail and store 0.
            var digitsOnly = new string(value.Where(c => char.IsDigit(c) || c == '.').ToArray());
            decimal.TryParse(digitsOnly, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out convertedNumber);
            MyMaxProxyBidAmount = convertedNumber;
        }

	    /// <summary>
	    /// Stores the inventory details before fetching, because analytics and the tracking call
	    /// read them later; async void means callers cannot await the load.
	    /// </summary>
	    public async void LoadBiddingInfo(InventoryDetails inventoryDetails)
	    {
            _inventoryDetails = inventoryDetails;
            this._biddingInfoViewModel?.UpdateInventoryDetails(inventoryDetails);
		    await LoadBiddingInfoAsync();
	    }  

        public void OnBidNowConfirmationCancelled()
        {
	        // Cancelling puts the bidding info cell back to NoContent, the same state a received
	        // response sets.
	        _biddingInfoViewModel.ViewState.CurrentState = ViewState.State.NoContent;
        }

	    public async void OnBidNowResponse(BidResponse bidResponse)
	    {
		    // Success is logged before the null check, so a response with no bidding info is still
		    // logged but changes nothing else.
		    if (bidResponse.IsSuccess || bidResponse.IsPartiallySuccessful)
		    {
			    LogBidNowConfirmationSuccess();
		    }

            if (bidResponse.BiddingInfo == null) return;

            // Repeats the refresh done by LoadBiddingInfoAsync so labels, input limits and view
            // state reflect the bid's result.
            _biddingInfo = bidResponse.BiddingInfo;

            this._biddingInfoViewModel?.UpdateBiddingInfo(_biddingInfo);
            BidInputViewModel.SetupWithBiddingInfo(_biddingInfo);

            _biddingInfoViewModel.ViewState.CurrentState = ViewState.State.NoContent;
            RaisePropertyChanged(nameof(UserHasNoBuyingRights));
            HandleBiddingInfoReceived();

            
            try
            {
                if (!IsVehicleTracked)
                {
                    // Tracks by registration and inventory id; IsVehicleTracked is then set by the
                    // TrackSuccessful or TrackError event, not here. An ApiException from tracking
                    // is ignored so the bid result stays shown.
                    await _trackingService.TrackVehicleAsync(_inventoryDetails.VehicleDetails.VehicleDescriptionItems.RegistrationNumber(), _inventoryDetails.VehicleDetails.InventoryData?.InventoryId);
                }    
            }
            catch (ApiException)
            {
            
            }
        }

        /// <summary>
        /// Shows the error view with the vehicle-not-available title and asks the host to
        /// re-measure the cell.
        /// </summary>
        public void OnVehicleNotFound()
        {
            ShouldDisplayVehicleNotFoundError = true;
            ViewState.CurrentState = ViewState.State.Error;
            _heightChangedListener.OnBuyingOptionsHeightChanged(); 
        }

        /// <summary>
        /// Order sets priority: an amount below the current bid that is also off-increment reports
        /// only the too-low text.
        /// </summary>
        private string FormattedBidWarningText()
        {
            if (BidIsTooLow)
            {
                return BidTooLowWarningText;
            }

            if (BidIsTooHigh)
            {
                return BidTooHighWarningText;
            }

            if (InvalidBid)
            {
                return InvalidBidWarningText;
            }

            return string.Empty;
        }

        private void OnBuyNowTapped()
        {
	        if (_biddingInfo.UserCanPlaceBid)
	        {
		        // Users with rights hand off to the bidding info view model; otherwise the upgrade
		        // link is opened.
		        _biddingInfoViewModel.OnBuyNowTapped(null);
				return;
	        }

	        _upgradeAccountDelegate?.Invoke(_appConfiguration.UpgradeAccountLink);
        }

        private void OnBidNowTapped()
        {
            if (_biddingInfo.UserCanPlaceBid)
            {
	            LogBidNowTapped();
				
                // The height listener is told after every check because the warning text can
                // appear or vanish and change the cell's size.
                BidWarningText = FormattedBidWarningText();
                _heightChangedListener.OnBuyingOptionsHeightChanged();

                if (!ShouldDisplayBidWarningMessage)
                {
					EnableBidding = true;
                    // The command only runs when CanPlaceBid saw a value, so .Value has an amount
                    // here.
                    _biddingInfoViewModel.OnBidNowTapped(MyMaxProxyBidAmount.Value);
                }
                else
                {
                    // Stays disabled until the amount is edited, which calls OnUserAmountChanged.
                    EnableBidding = false;
                }
                return;
            }
            _upgradeAccountDelegate?.Invoke(_appConfiguration.UpgradeAccountLink);
        }

        private void OnRetryLoadingBuyingOptionsTapped()
        {
            _retryLoadingBuyingOptionsDelegate?.Invoke();
        }

        private async Task LoadBiddingInfoAsync()
	    {
			ViewState.CurrentState = ViewState.State.Loading;

            try
            {
                // Throws on a null _inventoryDetails, so LoadBiddingInfo must set it before this
                // runs.
                _biddingInfo = await _biddingService.FetchBiddingInfoAsync(_inventoryDetails.BiddingInfoUrl);
                _biddingInfoViewModel?.UpdateBiddingInfo(_biddingInfo);
                BidInputViewModel.SetupWithBiddingInfo(_biddingInfo);
                RaisePropertyChanged(nameof(UserHasNoBuyingRights));
                HandleBiddingInfoReceived();
            }
            catch (RequestCanceledDueToNoReauthException)
            {
            }
		    catch (ApiException)
	        {
		        ViewState.CurrentState = ViewState.State.Error;
			}
		}

		private void HandleBiddingInfoReceived()
		{
		    // Content is set first, then replaced by NoContent when the lot is not Available or
		    // the sale is not InProgress. In that case the height listener is not called.
		    ViewState.CurrentState = ViewState.State.Content;

			if (_biddingInfo.LotStatus != LotStatus.Available || _biddingInfo.SaleStatus != SaleStatus.InProgress)
			{
				ViewState.CurrentState = ViewState.State.NoContent;
				return;
			}

			_heightChangedListener.OnBuyingOptionsHeightChanged();

		}

		private string FormatRecommendedBidAmount()
		{
			// Tops the amount up to the next multiple: increment 100, amount 1250 gives 100 - 50 =
			// 50, so 1300 is shown.
			decimal? incrementCount = _biddingInfo?.BidIncrement - (MyMaxProxyBidAmount % _biddingInfo?.BidIncrement);
			return (MyMaxProxyBidAmount + incrementCount).FormatMoneyAmount();
		}

	    private string FormatMyMaxProxyBid()
	    {
		    // Shows the user's existing max proxy when above zero, otherwise the no-bid text.
		    return _biddingInfo?.MyMaxProxy > 0
			    ? string.Format(AppResources.MyMaxProxyBidText, _biddingInfo?.MyMaxProxy.FormatMoneyAmount())
			    : AppResources.NoBidPlacedText;
	    }

	    private bool CanPlaceBid()
	    {
		    // An empty amount or a rejected bid disables the Bid Now command.
		    return MyMaxProxyBidAmount.HasValue && EnableBidding;
	    }

	    string SetProxyBidButtonText()
	    {
		    return _biddingInfo?.MyMaxProxy > 0 
                ? AppResources.SetNewMaxProxyBidButtonText 
                : AppResources.SetMaxProxyBidButtonText;
        }

        private void OnUserAmountChanged(object sender, EventArgs e)
        {
            BidWarningText = string.Empty;
			EnableBidding = true;
        }

        /// <summary>
        /// Events for other registrations are ignored. A successful track or a failed untrack marks
        /// this vehicle tracked; a failed track or a successful untrack marks it untracked.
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
        /// Implemented by the host so the cell can be re-measured when warnings, errors or loaded
        /// content change its height.
        /// </summary>
        public interface IBuyingOptionsHeightChangedListener
        {
            void OnBuyingOptionsHeightChanged();
        }
    }
}
