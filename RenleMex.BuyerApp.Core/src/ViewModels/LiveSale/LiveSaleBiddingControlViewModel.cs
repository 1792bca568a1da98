/*
 * Drives the live-sale bidding panel by listening to an ILiveSaleService and turning its property
 * changes into display strings, a warning/bid mode and a place-bid command. Assigning
 * LiveSaleService moves the PropertyChanged and AuctionWarningReceived subscriptions to the new
 * service. Each incoming property name is looked up in _mappings, and the matching handler
 * recomputes the texts it affects. Handlers feed each other: UpdateAmountWithReserveStatusText
 * reads AmountText and ReserveStatusViewModel, so those are set before it runs. When a lot is
 * sold, some mappings are removed for a delay so the sold result stays visible, then the next
 * lot's values are read and the mappings restored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using RenleMex.BuyerApp.Api.Data.LiveOnlineApi.ConnectToSale;
using RenleMex.BuyerApp.Api.WebSockets;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Data;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.LiveSale
{
    public class LiveSaleBiddingControlViewModel : ViewModelBase, ISafeDisposable
    {
        private readonly ITaskDelayer _taskDelayer;
        private readonly LiveSaleLogger _liveSaleLogger;
        private ILiveSaleService _liveSaleService;

        private string _amountText;
        public string AmountText { get => _amountText; private set => Set(ref _amountText, value); }
        
        private string _amountWithReserveStatusText;
        public string AmountWithReserveStatusText { get => _amountWithReserveStatusText; set => Set(ref _amountWithReserveStatusText, value); }

        private string _slidingControlSlidingText;
        public string SlidingControlSlidingText { get => _slidingControlSlidingText; private set => Set(ref _slidingControlSlidingText, value); }

        private string _slidingControlBottomText;
        public string SlidingControlBottomText { get => _slidingControlBottomText; private set => Set(ref _slidingControlBottomText, value); }
        
        private SlidingControlBottomTextColor _slidingControlBottomTextColor;
        public SlidingControlBottomTextColor SlidingControlBottomTextColor { get => _slidingControlBottomTextColor; private set => Set(ref _slidingControlBottomTextColor, value); }
        
        private ReserveStatusViewModel _reserveStatusViewModel;
        public ReserveStatusViewModel ReserveStatusViewModel { get => _reserveStatusViewModel; private set => Set(ref _reserveStatusViewModel, value); }
        
        public LiveSaleBiddingControlState BiddingControlState { get; } = new LiveSaleBiddingControlState();
        
        private string _warningHighlightedMessage;
        public string WarningHighlightedMessage { get => _warningHighlightedMessage; private set => Set(ref _warningHighlightedMessage, value); }

        private string _warningRegularMessage;
        public string WarningRegularMessage { get => _warningRegularMessage; private set => Set(ref _warningRegularMessage, value); }
        
        private HammerStatus _hammerStatus;
        public HammerStatus HammerStatus
        {
            get => _hammerStatus;
            private set
            {
                if (Set(ref _hammerStatus, value))
                {
                    RaisePropertyChanged(nameof(HammerProgress));
                    RaisePropertyChanged(nameof(HammerStatusText));
                }
            }
        }

        /// <summary>
        /// Both are derived from HammerStatus through its extension methods, and the HammerStatus
        /// setter re-announces them whenever it changes.
        /// </summary>
        public float HammerProgress => HammerStatus.GetProgress();
        public string HammerStatusText => HammerStatus.GetFormattedMessage();

        /// <summary>
        /// Milliseconds OnHammerStatusChanged waits after a sold status before it rereads the
        /// service and resumes normal updates.
        /// </summary>
        public int SoldHammerStatusMillisecondsDelay { get; set; } = 800;

        private bool _shouldDisplayFetchingVehicleDetails;
        public bool ShouldDisplayFetchingVehicleDetails { get => _shouldDisplayFetchingVehicleDetails; private set => Set(ref _shouldDisplayFetchingVehicleDetails, value); }

        public string LoadingNextVehicleText => AppResources.LiveSaleLoadingNextVehicle;
        
        public LiveSaleBiddingControlViewModel(
            ITaskDelayer taskDelayer,
            LiveSaleLogger liveSaleLogger,
            Action placeBidErrorDelegate)
        {
            _taskDelayer = taskDelayer;
            _liveSaleLogger = liveSaleLogger;
            // Starts in bid mode; lot status, amount changes and auction warnings switch it later.
            BiddingControlState.CurrentState = LiveSaleBiddingControlState.State.Bid;
            
            // Keys are the service property names as raised in PropertyChanged;
            // OnLiveSalePropertyChanged ignores any name without an entry.
            _mappings[nameof(ILiveSaleService.SaleState)] = OnSaleStateChanged;
            _mappings[nameof(ILiveSaleService.LotStatus)] = OnLotStatusChanged;
            _mappings[nameof(ILiveSaleService.ReserveStatus)] = OnReserveStatusChanged;
            _mappings[nameof(ILiveSaleService.Amount)] = OnAmountChanged;
            _mappings[nameof(ILiveSaleService.Bid)] = OnBidChanged;
            _mappings[nameof(ILiveSaleService.MinimumBidAmount)] = OnMinimumBidAmountChanged;
            _mappings[nameof(ILiveSaleService.HammerStatus)] = OnHammerStatusChanged;
            _mappings[nameof(ILiveSaleService.FetchingVehicleDetailsInProgress)] = OnVehicleDetailsProgressChanged;

            _placeBidErrorDelegate = placeBidErrorDelegate;
            // CanPlaceBid is re-queried only when RaiseCanExecuteChanged is called, which
            // OnSaleStateChanged and OnBidChanged do.
            PlaceBidCommand = new RelayCommand(PlaceBid, CanPlaceBid);
        }

        public RelayCommand PlaceBidCommand { get; }


        /// <summary>
        /// Bidding is allowed only while the sale is open and the current highest bid is not the
        /// user's own; with no service attached, the null-conditional makes the first check false.
        /// </summary>
        private bool CanPlaceBid()
        {
            return _liveSaleService?.SaleState == SaleState.Open
                    && _liveSaleService?.Bid?.BidSource != BidSource.You;
        }

        /// <summary>
        /// Because this is async void, an exception cannot reach the command, so any failure is
        /// reported through the delegate given to the constructor. The minimum amount is logged
        /// before the request is sent, so a logged bid is not proof that it succeeded.
        /// </summary>
        private async void PlaceBid()
        {
            try
            {
                if (_liveSaleService.MinimumBidAmount.HasValue)
                {
                    _liveSaleLogger.OnBidPlaced(_liveSaleService.MinimumBidAmount.Value);
                }
                
                await _liveSaleService?.PlaceMinimumBidAmountAsync();
            }
            catch (Exception)
            {
                _placeBidErrorDelegate?.Invoke();
            }
        }

        private Action _placeBidErrorDelegate;

        /// <summary>
        /// Maps a service property name to its handler; OnHammerStatusChanged removes and re-adds
        /// some entries to mute those updates for a while.
        /// </summary>
        private readonly Dictionary<string, Action> _mappings = new Dictionary<string, Action>();

        private void OnSaleStateChanged()
        {
            _liveSaleLogger.OnSaleStateChanged(_liveSaleService.SaleState);
            PlaceBidCommand.RaiseCanExecuteChanged();
            UpdateSlidingControlText();
            UpdateAmountWithReserveStatusText();
        }

        /// <summary>
        /// The messages are filled before the mode changes. Advertising, About and Selling switch
        /// to warning mode; every other lot status returns to bid mode.
        /// </summary>
        private void OnLotStatusChanged()
        {
            WarningHighlightedMessage = _liveSaleService.LotStatus.GetHighlightedFormattedWarningMessage();
            WarningRegularMessage = _liveSaleService.LotStatus.GetRegularFormattedWarningMessage();
            BiddingControlState.CurrentState =
                (_liveSaleService.LotStatus == LotStatus.Advertising ||
                 _liveSaleService.LotStatus == LotStatus.About ||
                 _liveSaleService.LotStatus == LotStatus.Selling) ? LiveSaleBiddingControlState.State.Warning : LiveSaleBiddingControlState.State.Bid;
        }
        
        private void OnReserveStatusChanged()
        {
            ReserveStatusViewModel = ReserveStatusViewModelFactory.From(_liveSaleService.ReserveStatus);
            UpdateAmountWithReserveStatusText();
        }

        /// <summary>
        /// Any amount change forces bid mode, which hides a warning that was showing. With no
        /// amount the text is empty.
        /// </summary>
        private void OnAmountChanged()
        {
            AmountText = LiveSaleService.Amount.HasValue ? FormatMoney(LiveSaleService.Amount.Value) : string.Empty;
            UpdateAmountWithReserveStatusText();
            BiddingControlState.CurrentState = LiveSaleBiddingControlState.State.Bid;
        }

        /// <summary>
        /// Only an open sale shows the amount followed by the reserve message; any other sale state
        /// clears the text.
        /// </summary>
        private void UpdateAmountWithReserveStatusText()
        {
            if (_liveSaleService.SaleState == SaleState.Open)
            {
                AmountWithReserveStatusText = $"{AmountText} {ReserveStatusViewModel.GetFormattedMessage()}";
                return;
            }
            AmountWithReserveStatusText = string.Empty;
        }

        private void OnBidChanged()
        {
            PlaceBidCommand.RaiseCanExecuteChanged();
            UpdateSlidingControlText();
        }

        private void OnMinimumBidAmountChanged()
        {
            UpdateSlidingControlText();
        }

        private void OnVehicleDetailsProgressChanged()
        {
            ShouldDisplayFetchingVehicleDetails = _liveSaleService.FetchingVehicleDetailsInProgress;
        }

        /// <summary>
        /// Picks the slider texts in priority order. Paused shows a paused note. Open with no
        /// minimum bid shows nothing. Open with the user leading shows the highest-bidder note in
        /// its own colour. Otherwise the swipe prompt carries the formatted minimum bid, and any
        /// other sale state clears both texts.
        /// </summary>
        private void UpdateSlidingControlText()
        {
            // The colour is reset first, so only the highest-bidder branch leaves it changed.
            SlidingControlBottomTextColor = SlidingControlBottomTextColor.Default;
            if (_liveSaleService.SaleState == SaleState.Paused)
            {
                SlidingControlBottomText = AppResources.BiddingPaused;
                SlidingControlSlidingText = string.Empty;
                return;
            }

            if (_liveSaleService.SaleState == SaleState.Open)
            {
                if (!LiveSaleService.MinimumBidAmount.HasValue)
                {
                    SlidingControlBottomText = SlidingControlSlidingText = string.Empty;
                    return;
                }
                 
                if (_liveSaleService.Bid?.BidSource == BidSource.You)
                {
                    SlidingControlBottomText = AppResources.HighestBidderMessage;
                    SlidingControlBottomTextColor = SlidingControlBottomTextColor.HighestBidder;
                    SlidingControlSlidingText = string.Empty;
                    return;
                }

                SlidingControlBottomText = AppResources.PlacingBid;
                var amount = FormatMoney(LiveSaleService.MinimumBidAmount.Value);
                SlidingControlSlidingText = string.Format(AppResources.SwipeToBidMessage, amount);
                return;
            }
            
            SlidingControlBottomText = SlidingControlSlidingText = string.Empty;
        }

        /// <summary>
        /// Updates the hammer status once the Sold status is received. The update itself is delayed to animate the red/green screen to display. Afterwards, some UI controls
        /// are restored to their previous state, to avoid showing a vehicle (such as the reserve status or vehicle description) that belongs to the previous vehicle while the view is being updated. 
        /// </summary>
        private async void OnHammerStatusChanged()
        {
            HammerStatus = _liveSaleService.HammerStatus;

            // Both sold outcomes take the delayed path; any other status only updates
            // HammerStatus.
            if (HammerStatus == HammerStatus.Sold || HammerStatus == HammerStatus.SoldProvisionally)
            {
                // Changes to these properties are dropped, not queued, while their entries are
                // gone, which is why each is reread from the service after the delay. Removing the
                // HammerStatus entry also keeps this async method from being re-entered during the
                // wait. SaleState, LotStatus and Bid stay mapped throughout.
                _mappings.Remove(nameof(ILiveSaleService.HammerStatus));
                _mappings.Remove(nameof(ILiveSaleService.ReserveStatus));
                _mappings.Remove(nameof(ILiveSaleService.FetchingVehicleDetailsInProgress));
                _mappings.Remove(nameof(ILiveSaleService.Amount));
                _mappings.Remove(nameof(ILiveSaleService.MinimumBidAmount));
                await _taskDelayer.Delay(TimeSpan.FromMilliseconds(SoldHammerStatusMillisecondsDelay));
                OnVehicleDetailsProgressChanged();
                // Reread because the service may already hold the next lot's status after the
                // wait.
                HammerStatus = _liveSaleService.HammerStatus;
                // Assigned directly instead of through OnReserveStatusChanged; OnAmountChanged,
                // called next, rebuilds the combined text from it.
                ReserveStatusViewModel = ReserveStatusViewModelFactory.From(_liveSaleService.ReserveStatus);
                OnAmountChanged();
                OnMinimumBidAmountChanged();
                _mappings[nameof(ILiveSaleService.HammerStatus)] = OnHammerStatusChanged;
                _mappings[nameof(ILiveSaleService.ReserveStatus)] = OnReserveStatusChanged;
                _mappings[nameof(ILiveSaleService.FetchingVehicleDetailsInProgress)] = OnVehicleDetailsProgressChanged;
                _mappings[nameof(ILiveSaleService.Amount)] = OnAmountChanged;
                _mappings[nameof(ILiveSaleService.MinimumBidAmount)] = OnMinimumBidAmountChanged;
            }
        }

        /// <summary>
        /// Does nothing when no service is attached. Detaching before reassignment stops a replaced
        /// service from driving this view model.
        /// </summary>
        private void UnsubscribeFromLiveSaleServiceEvents()
        {
            if (_liveSaleService != null)
            {
                _liveSaleService.PropertyChanged -= OnLiveSalePropertyChanged;
                _liveSaleService.AuctionWarningReceived -= OnAuctionWarningReceived;
            }
        }

        private void SubscribeToLiveSaleServiceEvents()
        {
            _liveSaleService.PropertyChanged += OnLiveSalePropertyChanged;
            _liveSaleService.AuctionWarningReceived += OnAuctionWarningReceived;
        }
        
        /// <summary>
        /// A pushed warning replaces the messages and shows warning mode until an amount change or
        /// a non-warning lot status switches back.
        /// </summary>
        private void OnAuctionWarningReceived(object sender, AuctionWarningEventArgs e)
        {
            WarningHighlightedMessage = e.AuctionWarning.GetHighlightedFormattedMessage();
            WarningRegularMessage = e.AuctionWarning.GetRegularFormattedMessage();
            BiddingControlState.CurrentState = LiveSaleBiddingControlState.State.Warning;
        }

        /// <summary>
        /// The new value must not be null, because subscribing dereferences it. Handlers run only
        /// on later changes, so the texts are not refreshed at assignment.
        /// </summary>
        internal ILiveSaleService LiveSaleService
        {
            get => _liveSaleService;
            set
            {
                UnsubscribeFromLiveSaleServiceEvents();
                _liveSaleService = value;
                SubscribeToLiveSaleServiceEvents();
            }
        }

        /// <summary>
        /// Dispatch by property name; unmapped names, and those removed during a sold delay, are
        /// ignored.
        /// </summary>
        private void OnLiveSalePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_mappings.ContainsKey(e.PropertyName))
            {
                _mappings[e.PropertyName]();
            }
        }
        
        /// <summary>
        /// Integer division by 100 drops the remainder before formatting with group separators and
        /// no decimals. For example, 1234599 becomes 12345 and prints as the prefix plus "12,345"
        /// in an English culture.
        /// </summary>
        private string FormatMoney(long amount)
        {
            return AppResources.PriceRangeUnitOfMeasure + $"{amount / 100:n0}";
        }

        /// <summary>
        /// Detaches from the service's events so it no longer calls into this view model.
        /// </summary>
        public void SafeDispose()
        {
            UnsubscribeFromLiveSaleServiceEvents();
        }
    }
}
