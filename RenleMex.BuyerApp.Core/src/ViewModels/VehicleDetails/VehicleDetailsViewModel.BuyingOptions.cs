/*
 * Drives the buying options on the vehicle details screen. The constructor wires services,
 * commands and event subscriptions. The bidding-info loaders fetch the lot's bidding data, pass it
 * to the bidding info view model and to the buying-options bid input, and raise change
 * notifications for the bound properties derived from it. The fetched _biddingInfo field is shared
 * by the computed properties, the command predicates and the tap handlers; several of these
 * dereference it with ! and so expect a load to have succeeded. A bid-now tap passes a warning
 * check before reaching _biddingInfoViewModel, and the outcome comes back through the listener
 * callbacks OnBidNowResponse and OnBidNowConfirmationCancelled.
 */
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Configuration;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails.Bidding;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Views;
using RenleMex.BuyerApp.Core.Views.Navigation;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using RenleMex.BuyerApp.Core.ViewModels.Search;
using RenleMex.ApiClient;
using Newtonsoft.Json;
using RenleMex.BuyerApp.Core.Threading;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails
{
    public partial class VehicleDetailsViewModel : ViewModelBase,
        ISafeDisposable,
        BidConfirmationViewModel.IBidConfirmationListener,
        OpenInvoiceViewModel.IViewInvoiceViewModelListener,
        EnterLiveSaleViewModel.IEnterLiveSaleViewModelListener,
        BidNowConfirmationViewModel.IBidNowConfirmationViewModelListener,
        BuyNowConfirmationViewModel.IBuyNowSuccessListener
    {
        /// <summary>
        /// The collection expression makes the set start with one element, the value 1.
        /// </summary>
        private readonly HashSet<int> _viewedImages = [1];

        public ViewState BuyingOptionsViewState { get; } = new ViewState();
        /// <summary>
        /// Set straight from the field initializer, so the property setter and its command refresh
        /// do not run at construction.
        /// </summary>
        private bool _shouldEnableBuyingOptionsBidControls = true;
        public bool ShouldEnableBuyingOptionsBidControls
        {
            get => _shouldEnableBuyingOptionsBidControls;
            set
            {
                // CanPlaceBid reads this flag, so BidNowCommand must re-query its enabled state on
                // every change. This setter therefore must not run before BidNowCommand is
                // assigned near the end of the constructor.
                Set(ref _shouldEnableBuyingOptionsBidControls, value);
                BidNowCommand.RaiseCanExecuteChanged();
            }
        }

        public ViewState ViewState { get; } = new ViewState();
        public SmartObservableCollection<VehicleDetailsElementViewModel> DeclarationsEntries { get; } = new SmartObservableCollection<VehicleDetailsElementViewModel>();
        public SmartObservableCollection<VehicleDetailsElementViewModel> EquipmentItemsEntries { get; } = new SmartObservableCollection<VehicleDetailsElementViewModel>();
        public SmartObservableCollection<VehicleDetailsElementViewModel> AdvisoryItemsEntries { get; } = new SmartObservableCollection<VehicleDetailsElementViewModel>();
        public SmartObservableCollection<VehicleDetailsImageViewModel> ImageViewModels { get; } = new SmartObservableCollection<VehicleDetailsImageViewModel>();

        public SmartObservableCollection<VehicleDetailsElementViewModel> OwnershipEntries { get; } = new SmartObservableCollection<VehicleDetailsElementViewModel>();

        public ViewState ProxyBiddingViewState { get; } = new ViewState();

        public List<ReportItemViewModel> ReportItems { get; } = new List<ReportItemViewModel>();

        public SmartObservableCollection<VehicleDetailsElementViewModel> ServiceHistoryTwoColumnEntries { get; } = new SmartObservableCollection<VehicleDetailsElementViewModel>();
        public SmartObservableCollection<VehicleDetailsElementViewModel> ServiceHistorySingleColumnEntries { get; } = new SmartObservableCollection<VehicleDetailsElementViewModel>();
        public SmartObservableCollection<VehicleDetailsElementViewModel> SpecificationEntries { get; } = new SmartObservableCollection<VehicleDetailsElementViewModel>();

        public VehicleDetailsViewModel(VehicleDetailsViewInput vehicleDetailsViewInput,
            ITrackingService trackingService,
            IVehicleNoteService notesService,
            IInventoryDetailsService inventoryDetailsService,
            IBiddingService biddingService,
            IUrlOpener urlOpener,
            IAppConfiguration appConfiguration,
            IAnalyticsLogger analyticsLogger,
            IDispatcher dispatcher
        )
        {
            _inventoryDetailsService = inventoryDetailsService;
            _analyticsLogger = analyticsLogger;
            _trackingService = trackingService;
            _appConfiguration = appConfiguration;
            _notesService = notesService;
            _input = vehicleDetailsViewInput;
            // Runs before _biddingService, _dispatcher and most commands are assigned below, so
            // anything it reaches must not depend on them.
            ConfigureViewWithVehicleDetailsViewInput();
            RetryCommand = new RelayCommand(OnRetryPressed);
            ViewChangesCommand = new RelayCommand(OnViewChangesPressed);
            ViewEVDetailsCommand = new RelayCommand(OnEVBatteryPressed);

            // The whole screen starts in Content; the loaders reset it to Content again when they
            // finish.
            ViewState.CurrentState = ViewState.State.Content;


            ImageTappedCommand = new RelayCommand<VehicleDetailsImageViewModel>(OnImageTapped);
            NotesCommand = new RelayCommand(NotesTapped);
            // Picks the input's master image, or builds one through CreateMasterImageForUri when
            // the input has none, so ImageViewModels always starts with exactly one entry.
            var img = _input.MasterImage is null ? Api.Data.BuyerApi.Image.CreateMasterImageForUri(string.Empty) : _input.MasterImage;
            ImageViewModels.Add(new VehicleDetailsImageViewModel(img));
            // Each of these six subscriptions makes the tracking service hold a reference to this
            // instance until it is removed.
            _trackingService.TrackTriggered += TrackTriggered;
            _trackingService.TrackError += TrackError;
            _trackingService.TrackSuccessful += TrackSuccessful;
            _trackingService.UntrackTriggered += UntrackTriggered;
            _trackingService.UntrackError += UntrackError;
            _trackingService.UntrackSuccessful += UntrackSuccessful;
            TrackUntrackButtonTitle = AppResources.VehicleDetailsUntrackButtonTitle;
            // The predicate keeps the command disabled while TrackUntrackRequestInProgress is
            // true, which prevents overlapping track and untrack requests.
            TrackUntrackCommand = new RelayCommand(async() => await TrackOrUntrackVehicleAsync(), () => !TrackUntrackRequestInProgress);
            // A vehicle already tracked starts in the Tracked state and an untracked one in
            // Untracked.
            VehicleTrackingState = _input.IsTracked ? VehicleTrackingState.Tracked : VehicleTrackingState.Untracked;
            // InventoryDetails is read when the command runs, not here, so before details load the
            // handler receives null. The command is enabled only while
            // HasInformationAboutAtLeastOnePrice returns true.
            GuidePricingCommand = new RelayCommand(() => AllPricesTapped(InventoryDetails?.VehicleDetails), () => HasInformationAboutAtLeastOnePrice());
            HpiSpecCheckCommand = new RelayCommand(() => HpiSpecCheckTapped());
            // Each lambda reads its link property at the moment of the tap, so a link that is set
            // after construction is still used.
            ConditionReportCommand = new RelayCommand(() => ConditionReportLinkTapped(ConditionReportLink));
            AiImagesReportCommand = new RelayCommand(() => AiImagesReportButtonTapped(AiImagesReportLink));
            MechanicalReportCommand = new RelayCommand(() => MechanicalReportLinkTapped(MechanicalReportLink));

            _biddingService = biddingService;
            _dispatcher = dispatcher;

            Note = _input.Note;
            _notesService.NoteUpdated += NoteUpdated;

            ProxyBidCommand = new RelayCommand(OnProxyBidTapped, CanPlaceProxyBid);
            // Enabled by ShouldEnableBidControls, which is separate from
            // ShouldEnableBuyingOptionsBidControls used by the bid-now button.
            DeleteProxyBidCommand = new RelayCommand(OnDeleteProxyBidTapped, () => ShouldEnableBidControls);
            // Logs the retry before reloading, then calls the proxy bidding loader with a default
            // first argument and the "retry" label.
            ErrorStateRetryCommand = new RelayCommand(async () =>
            {
                LogRetryAction();
                await LoadProxyBiddingInfoAsync(default, "retry");
            });

            // Proxy bidding and buying options each get their own BidInputViewModel, so an amount
            // typed in one never changes the other; each instance reports changes to its own
            // handler.
            ProxyBiddingBidInputViewModel = new BidInputViewModel();
            ProxyBiddingBidInputViewModel.WeakAmountChanged += OnProxyBiddingUserAmountChanged;
            _biddingService.UpdateProxyBidSuccessfullyEvent += OnUpdateProxyBidSuccessfullyEventTriggered;
            _biddingService.DeleteProxyBidSuccessfullyEvent += OnDeleteProxyBidSuccessfullyEventTriggered;
            _biddingService.ProxyBidConfirmedEvent += OnProxyBidConfirmedExternally;

            BiddingInfoViewModel = new BiddingInfoViewModel(biddingService, urlOpener, appConfiguration, analyticsLogger);
            BuyingOptionsBidInputViewModel = new BidInputViewModel();
            BuyingOptionsBidInputViewModel.WeakAmountChanged += OnBuyingOptionsUserAmountChanged;
            RetryLoadingBuyingOptionsCommand = new RelayCommand(OnRetryLoadingBuyingOptionsTapped);

            BuyNowCommand = new RelayCommand(OnBuyNowTapped);
            // BidNowCommand is enabled only when CanPlaceBid returns true, which needs an entered
            // amount and enabled bid controls.
            BidNowCommand = new RelayCommand(OnBidNowTapped, CanPlaceBid);
            NavigateToPurchasesCommand = new RelayCommand(OnGoToPurchasesTapped);
        }

        public InventoryDetails? InventoryDetails
        {
            get => _inventoryDetails;
            // Only code inside this class can replace the loaded details.
            private set => _inventoryDetails = value;
        }

        public VehicleDetailsViewInput Input
        {
            get => _input;
            set => _input = value;
        }
        
        public INavigationService? NavigationService { get; set; }
        public string VehicleDetailsTitle => AppResources.VehicleDetailsTitle;
        /// <summary>
        /// Switches to the vehicle-not-found title once OnBuyingOptionsVehicleNotFound has set the
        /// flag.
        /// </summary>
        public string ErrorViewTitle => !ShouldDisplayVehicleNotFoundError ? AppResources.ErrorViewTitle : AppResources.ErrorViewTitleVehicleNotFound;
        public string ErrorViewDetails => AppResources.ErrorViewDetails;
        public string LoadingViewText => AppResources.VehicleDetailsLoadingText;
        /// <summary>
        /// True whenever the input carries a non-empty inventory id.
        /// </summary>
        public bool IsVdpPostSale => !string.IsNullOrEmpty(Input.InventoryId);
        public string? HeaderLeftLabelText { get; set; }
        public string? HeaderRightLabelRegularText { get; set; }
        public string? HeaderRightLabelMediumText { get; set; }

        public string SuspendedBidBannerText => AppResources.VehicleDetailsProxyBidSuspendedMessage;
        public string SuspendedBidBannerButtonTitle => AppResources.VehicleDetailsProxyBidSuspendedButtonTitle;

        public bool ShouldDisplaySuspendedBidsBanner
        {
            get => _shouldDisplaySuspendedBidBanner;
            private set => Set(ref _shouldDisplaySuspendedBidBanner, value);
        }

        public bool ShouldDisplayProxyBiddingSection
        {
            get => _shouldDisplayProxyBiddingSection;
            private set=>  Set(ref _shouldDisplayProxyBiddingSection, value);
        }

        public bool ShouldDisplayBNBNSection
        {
            get => _shouldDisplayBNBNSection;
            private set => Set(ref _shouldDisplayBNBNSection, value);
        }
        public string SuspendedBidConfirmedSnackbarText => AppResources.ProxyBidUpdatedSnackbarMessage;
        public VehicleDetailsHeaderViewModel HeaderViewModel => _input.HeaderViewModel;
        public IBiddingInfoViewModelVersion BiddingInfoViewModel { get; }
        public bool CanDisplayVideo => false;
        /// <summary>
        /// These two checks use the sale channel from the navigation input. The private checks
        /// further down use BiddingViewType from the fetched bidding info instead.
        /// </summary>
        public bool VehicleIsBidNowOrBuyNow => (_input.SaleChannel == SaleChannel.BidNow) || _input.SaleChannel == SaleChannel.BuyNow;
        public bool VehicleIsEAuctionOrLOL => (_input.SaleChannel == SaleChannel.EAuction) || _input.SaleChannel == SaleChannel.LiveOnline;
        /// <summary>
        /// Empty string until InventoryDetails and every nested part along the chain are present.
        /// </summary>
        public string InventoryId =>InventoryDetails?.VehicleDetails?.InventoryData?.InventoryId ?? string.Empty;

        public RelayCommand RetryCommand { get; }
        public RelayCommand ViewChangesCommand { get; }

        public bool HasPurchasedWithBuyNow
        {
            get => _hasPurchasedWithBuyNow;
            private set => Set(ref _hasPurchasedWithBuyNow, value);
        }

        private bool IsVehicleTracked { get; set; }

        private decimal? MyMaxBuyingOptionsProxyBidAmount
        {
            get => BuyingOptionsBidInputViewModel.Amount;
            // Assigning null stores 0 in the bid input rather than null.
            set => BuyingOptionsBidInputViewModel.Amount = value ?? 0;
        }
        /// <summary>
        /// Uses the current bid once one exists and the starting bid otherwise. Example: current 0
        /// and starting 500 gives 500; current 750 gives 750. With no bidding info the comparison
        /// is false and the result is null.
        /// </summary>
        private decimal? CurrentBidAmount => _biddingInfo?.CurrentBidAmount > 0 ? _biddingInfo?.CurrentBidAmount : _biddingInfo?.StartingBidAmount;
        private bool VehicleIsBidNowBuyNow => _biddingInfo?.BiddingViewType == Api.Data.BuyerApi.BiddingViewType.BidNowBuyNow;
        private bool VehicleIsBidNowOnly => _biddingInfo?.BiddingViewType == Api.Data.BuyerApi.BiddingViewType.BidNowOnly;
        private bool VehicleIsBuyNowOnly => _biddingInfo?.BiddingViewType == Api.Data.BuyerApi.BiddingViewType.BuyNowOnly;

        public void OnBidNowConfirmationCancelled()
        {
            // Cancelling returns the bidding info view model's own state to NoContent;
            // BuyingOptionsViewState is left unchanged.
            _biddingInfoViewModel.ViewState.CurrentState = ViewState.State.NoContent;
        }

        /// <summary>
        /// Listener callback from the bid-now confirmation.
        /// </summary>
        public async void OnBidNowResponse(BidResponse bidResponse)
        {
            if (bidResponse.IsSuccess)
            {
                // A success refreshes the bidding info from the response and tracks the vehicle.
                HandleBidNowConfirmationResponse(bidResponse);
            }
            else
            {
                // A failed bid reloads bidding info first, so the section shows fresh amounts. The
                // confirmation state is reset only after the reload completes.
                await LoadBiddingInfoAsync();
                _biddingInfoViewModel.ViewState.CurrentState = ViewState.State.NoContent;
            }
        }

        public void OnBuyingOptionsVehicleNotFound()
        {
            ShouldDisplayVehicleNotFoundError = true;
            // ErrorViewTitle then returns the vehicle-not-found text for this error state.
            BuyingOptionsViewState.CurrentState = ViewState.State.Error;
        }

        /// <summary>
        /// Fire-and-forget loader used by the retry tap; it takes the URL from its argument.
        /// LoadBiddingInfoAsync repeats the same steps, reads the URL from InventoryDetails and can
        /// be awaited.
        /// </summary>
        private async void LoadBiddingInfo(InventoryDetails inventoryDetails)
        {
            BuyingOptionsViewState.CurrentState = ViewState.State.Loading;
            try
            {
                _biddingInfo = await _biddingService.FetchBiddingInfoAsync(inventoryDetails.BiddingInfoUrl);
                // The buy-now subscription is added only after a fetch succeeds, and is detached
                // first so a reload keeps a single subscription.
                _biddingService.BuyNowConfirmedEvent -= OnBuyNowConfirmedEventTriggered;
                // Removing the handler before adding it means repeated loads keep a single
                // subscription, so one buy-now confirmation triggers the handler once.
                _biddingService.BuyNowConfirmedEvent += OnBuyNowConfirmedEventTriggered;

                _biddingInfoViewModel?.UpdateBiddingInfo(_biddingInfo);
                BuyingOptionsBidInputViewModel.SetupWithBiddingInfo(_biddingInfo);

                // These properties are computed from _biddingInfo, so notifications are raised
                // only after it is replaced. LoadBiddingInfoAsync raises the same list, so a new
                // derived property belongs in both.
                RaisePropertyChanged(nameof(BuyingOptionsUserHasNoBuyingRights));
                RaisePropertyChanged(nameof(HasBidNow));
                RaisePropertyChanged(nameof(HasBuyNow));
                RaisePropertyChanged(nameof(BuyNowButtonText));
                RaisePropertyChanged(nameof(BidNowButtonText));
                RaisePropertyChanged(nameof(CurrentBidStatus));
                RaisePropertyChanged(nameof(CurrentBidReserveStatus));
                RaisePropertyChanged(nameof(ReserveMet));
                RaisePropertyChanged(nameof(BuyingOptionsIncrementLabel));
                RaisePropertyChanged(nameof(FormattedCurrentBidAmount));
                RaisePropertyChanged(nameof(MyMaxProxyBidText));
                RaisePropertyChanged(nameof(BuyingOptionsAvailabilityLabel));
                RaisePropertyChanged(nameof(BuyingOptionsAvailabilityDate));
                RaisePropertyChanged(nameof(BuyNowSuccessPrice));
                RaisePropertyChanged(nameof(BuyNowSuccessButtonText));
                RaisePropertyChanged(nameof(BuyNowSuccessTitle));
                RaisePropertyChanged(nameof(BuyNowSuccessExclFees));
                RaisePropertyChanged(nameof(BuyNowSuccessContentTitle));
                RaisePropertyChanged(nameof(BuyNowSuccessDetails));


                // Runs last so the section state is chosen from the data just fetched.
                HandleBiddingInfoReceived();
            }
            catch (RequestCanceledDueToNoReauthException)
            {
                // A cancelled re-authentication leaves BuyingOptionsViewState at Loading. The
                // finally block still runs, so the screen state and the completion log are still
                // updated.
                return;
            }
            catch (ApiException)
            {
                BuyingOptionsViewState.CurrentState = ViewState.State.Error;
            }
            finally
            {
                // Runs after success, API error and cancellation alike, so the screen always
                // leaves any loading state even when the buying-options section shows an error.
                ViewState.CurrentState = ViewState.State.Content;
                LogInventoryDetailsCompleteAction();
            }
        }

        void OnBuyNowConfirmedEventTriggered(object? sender, BuyNowUpdatedArgs e)
        {
            // The handler body runs through _dispatcher rather than directly on the thread that
            // raised the event.
            _dispatcher.Dispatch(() =>
            {
                // Confirmations for other registration numbers, failed bids, or bids whose terms
                // and conditions still need accepting are ignored.
                if (e.RegistrationNumber == _input.RegistrationNumber && e.BidResponse.IsSuccess && !e.BidResponse.TermsAndConditionsAcceptanceStatus.NeedAccepting)
                {
                    HasPurchasedWithBuyNow = true;
                    // After a completed purchase the bidding info view model hides all its
                    // content.
                    _biddingInfoViewModel.HideAll();
                }
            });
        }

        /// <summary>
        /// Callers invoke this only after a successful fetch, which is what makes the ! on
        /// _biddingInfo hold.
        /// </summary>
        private void HandleBiddingInfoReceived()
        {
            BuyingOptionsViewState.CurrentState = ViewState.State.Content;

            // Buying options appear only for an Available lot in a sale that is InProgress. Any other
            // combination hides the section as NoContent.
            if (_biddingInfo!.LotStatus != Api.Data.BuyerApi.LotStatus.Available ||
                _biddingInfo.SaleStatus != Api.Data.BuyerApi.SaleStatus.InProgress)
            {
                BuyingOptionsViewState.CurrentState = ViewState.State.NoContent;
            }
        }

        private string FormatBuyingOptionsRecommendedBidAmount()
        {
            // we need to find our next amount at a multiple of the bid increment so that if a bid is removed we are not left with an invalid amount
            var increment = _biddingInfo?.BidIncrement;
            // Moves the entered amount up to the next multiple of the increment. Example: 1,230
            // with increment 100 leaves 30, the difference is 70, and the suggestion is 1,300. An
            // amount already on a multiple, such as 1,200, leaves 0 and so moves up a full
            // increment to 1,300. A null amount or increment makes the result null.
            var amount = MyMaxBuyingOptionsProxyBidAmount % _biddingInfo?.BidIncrement;
            var difference = increment - amount;
            var suggestedAmount = MyMaxBuyingOptionsProxyBidAmount + difference;
            return MoneyAmountFormatter.FormatMoneyAmount(suggestedAmount);
        }

        string FormatMyMaxProxyBid()
        {
            // A MyMaxProxy of zero means no proxy bid, which shows the no-bid text; any other
            // value is formatted into the max proxy text.
            return _biddingInfo?.MyMaxProxy != 0
                ? string.Format(AppResources.MyMaxProxyBidText, MoneyAmountFormatter.FormatMoneyAmount(_biddingInfo?.MyMaxProxy))
                : AppResources.NoBidPlacedText;
        }

        private bool CanPlaceBid()
        {
            // Both an entered amount and enabled bid controls are required.
            return MyMaxBuyingOptionsProxyBidAmount != null && ShouldEnableBuyingOptionsBidControls;
        }

        private string FormatAvailabilityDate()
        {
            // Reads _biddingInfo without a null check, so it is called only once bidding info has
            // loaded.
            var saleStartDate = _biddingInfo.SaleStartDate;
            var today = DateTime.Today;
            var tomorrow = DateTime.Today.AddDays(1);

            // Today and tomorrow show a format with the sale time. Example: a start tomorrow at
            // 10:00 takes the second branch. Any other date shows the provisional sale day.
            if (saleStartDate?.Date == today.Date)
            {
                return string.Format(AppResources.BiddingInfoAvailabilityTodayFormat, VehicleInformationFormatter.FormatSaleTime((DateTime) saleStartDate));
            }

            if (saleStartDate?.Date == tomorrow.Date)
            {
                return string.Format(AppResources.BiddingInfoAvailabilityTomorrowFormat, VehicleInformationFormatter.FormatSaleTime((DateTime) saleStartDate));
            }

            // A null start date matches neither branch above and reaches this call as DateTime's
            // default value.
            return VehicleInformationFormatter.FormatProvisionalSaleDay(saleStartDate.GetValueOrDefault());
        }

        private bool IsStartDateInTheFuture()
        {
            if (_biddingInfo?.SaleStartDate != null)
            {
                // Compares against local time now; a missing start date counts as not in the
                // future.
                return _biddingInfo.SaleStartDate > DateTime.Now;
            }

            return false;
        }

        /// <summary>
        /// Checks run in a fixed order, and the first match wins. A bid that is both too low and
        /// invalid shows only the too-low warning. No match returns an empty string.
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
            if (BuyingOptionsInvalidBid)
            {
                return BuyingOptionsInvalidBidWarningText;
            }
            return string.Empty;
        }

        private void OnBuyNowTapped()
        {
            // Users who cannot place bids go to the upgrade-account link instead of the buy-now
            // confirmation.
            if (_biddingInfo!.UserCanPlaceBid)
            {
                _biddingInfoViewModel.OnBuyNowTapped(listener: this);
            }
            else
            {
                UpgradeAccountTapped(_appConfiguration.UpgradeAccountLink);
            }
        }

        private void OnGoToPurchasesTapped()
        {
            NavigationService?.NavigateToPurchases();
        }

        private void OnBidNowTapped()
        {
            if (_biddingInfo!.UserCanPlaceBid)
            {
                LogBidNowTapped();
                // The warning is recalculated on every tap, so a corrected amount clears a warning
                // left by the previous tap.
                BuyingOptionsBidWarningText = FormattedBidWarningText();
                if(!ShouldDisplayBuyingOptionsBidWarningMessage)
                {
                    // With no warning the amount goes to the bidding info view model. The ! cast
                    // relies on CanPlaceBid having kept the command disabled while the amount was
                    // null.
                    ShouldEnableBuyingOptionsBidControls = true;
                    _biddingInfoViewModel.OnBidNowTapped((decimal)MyMaxBuyingOptionsProxyBidAmount!);
                }
                else
                {
                    // Disabling the controls also disables BidNowCommand through the property
                    // setter. It stays disabled until OnBuyingOptionsUserAmountChanged re-enables
                    // it on the next amount edit.
                    ShouldEnableBuyingOptionsBidControls = false;
                }
            }
            else
            {
                UpgradeAccountTapped(_appConfiguration.UpgradeAccountLink);
            }
        }

        private void OnRetryLoadingBuyingOptionsTapped()
        {
            // Without a bidding info URL the retry does nothing and the section stays in its
            // current state.
            if (InventoryDetails!.HasBiddingInfoUrl)
            {
                LoadBiddingInfo(InventoryDetails!);
            }
        }

        private async Task LoadBiddingInfoAsync()
        {
            BuyingOptionsViewState.CurrentState = ViewState.State.Loading;
            try
            {
                // Requires InventoryDetails to be loaded; the URL comes from it rather than from
                // an argument.
                _biddingInfo = await _biddingService.FetchBiddingInfoAsync(InventoryDetails!.BiddingInfoUrl);
                _biddingService.BuyNowConfirmedEvent -= OnBuyNowConfirmedEventTriggered;
                _biddingService.BuyNowConfirmedEvent += OnBuyNowConfirmedEventTriggered;

                _biddingInfoViewModel?.UpdateBiddingInfo(_biddingInfo);
                BuyingOptionsBidInputViewModel.SetupWithBiddingInfo(_biddingInfo);

                RaisePropertyChanged(nameof(BuyingOptionsUserHasNoBuyingRights));
                RaisePropertyChanged(nameof(HasBidNow));
                RaisePropertyChanged(nameof(HasBuyNow));
                RaisePropertyChanged(nameof(BuyNowButtonText));
                RaisePropertyChanged(nameof(BidNowButtonText));
                RaisePropertyChanged(nameof(CurrentBidStatus));
                RaisePropertyChanged(nameof(CurrentBidReserveStatus));
                RaisePropertyChanged(nameof(ReserveMet));
                RaisePropertyChanged(nameof(BuyingOptionsIncrementLabel));
                RaisePropertyChanged(nameof(FormattedCurrentBidAmount));
                RaisePropertyChanged(nameof(MyMaxProxyBidText));
                RaisePropertyChanged(nameof(BuyingOptionsAvailabilityLabel));
                RaisePropertyChanged(nameof(BuyingOptionsAvailabilityDate));
                RaisePropertyChanged(nameof(BuyNowSuccessPrice));
                RaisePropertyChanged(nameof(BuyNowSuccessButtonText));
                RaisePropertyChanged(nameof(BuyNowSuccessTitle));
                RaisePropertyChanged(nameof(BuyNowSuccessExclFees));
                RaisePropertyChanged(nameof(BuyNowSuccessContentTitle));
                RaisePropertyChanged(nameof(BuyNowSuccessDetails));


                HandleBiddingInfoReceived();
            }
            catch (RequestCanceledDueToNoReauthException)
            {
                return;
            }
            catch (ApiException)
            {
                BuyingOptionsViewState.CurrentState = ViewState.State.Error;
            }
            finally
            {
                ViewState.CurrentState = ViewState.State.Content;
                LogInventoryDetailsCompleteAction();
            }
        }

        private string SetProxyBidButtonText()
        {
            // A non-zero MyMaxProxy picks the set-new-max text; zero picks the first-time set-max
            // text.
            return _biddingInfo?.MyMaxProxy != 0
                ? AppResources.SetNewMaxProxyBidButtonText
                : AppResources.SetMaxProxyBidButtonText;
        }

        /// <summary>
        /// Any edit to the buying-options amount clears the previous warning. Because it goes
        /// through the property setter, re-enabling the controls also re-queries BidNowCommand.
        /// </summary>
        void OnBuyingOptionsUserAmountChanged(object sender, EventArgs e)
        {
            BuyingOptionsBidWarningText = string.Empty;
            ShouldEnableBuyingOptionsBidControls = true;
        }
    }
}
