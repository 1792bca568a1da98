/*
 * Drives a list screen of upcoming vehicles. A collection mapper mirrors the service's timeline
 * lots into cell view models, and the service's waiting lots are exposed as they are. From both
 * collections the class derives the loading, content or empty state plus the header count and
 * footer texts. Every refresh trigger (view appearing, timer ticks, notification messages, tab
 * refocus and error-dialog retry) calls FetchVehiclesAsync, which ignores calls while one is
 * running. ViewWillAppear starts the timer and the message registration; ViewWillDisappear stops
 * both and cancels the current request. Cells call back into this class as their listener for
 * untracking, notes and entering a sale.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Configuration;
using RenleMex.BuyerApp.Core.Data.Messages;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.Views;
using RenleMex.BuyerApp.Core.Views.Navigation;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleLists
{
    public class UpNextVehiclesViewModel : ViewModelBase, VehicleCellViewModel.IVehicleCellViewModelListener, ISafeDisposable
    {
        private const string ScreenState = "Up_Next";
        private const string TabRefocusAction = "UpNext_Manual_refresh";
        private const string EnterSaleAction = "Enter_Sale";
        /// <summary>
        /// Logged as the lotsAway analytics value when a lot has no count or its away type is not
        /// Available.
        /// </summary>
        private const string LotsAwayNotAvailable = "not available";

        private IUpNextVehiclesService _upNextVehiclesService;
        private IAnalyticsLogger _analyticsLogger;
        private ITrackingService _trackingService;
        private ITaskDelayer _taskDelayer;
        private IAppConfiguration _appConfiguration;
        private IUserService _userService;
        private string _footerLotsWaitingText;
        private string _footerNoAvailableVehiclesText;
        private FooterState _footerState;
        /// <summary>
        /// Keeps VehicleList in step with the service's TimelineLots, building each cell through
        /// CellMapping.
        /// </summary>
        private ObservableCollectionMapper<InventorySummary, VehicleCellViewModel> _mapper;
        private Helpers.ITimer _timer;
        private VehicleCellViewModel _selectedVehicle;
        /// <summary>
        /// Replaced on every fetch, so ViewWillDisappear can cancel only the most recent request.
        /// </summary>
        private CancellationTokenSource _upNextRequestCancellationTokenSource;

        public UpNextVehiclesViewModel(IUpNextVehiclesService upNextVehiclesService, ITrackingService trackingService, ITaskDelayer taskDelayer, Helpers.ITimer timer, IAppConfiguration appConfiguration, IUserService userService, IAnalyticsLogger analyticsLogger, IDialogService dialogService)
            : base(GalaSoft.MvvmLight.Messaging.Messenger.Default)
        {
            _upNextVehiclesService = upNextVehiclesService;
            _trackingService = trackingService;
            _taskDelayer = taskDelayer;
            _appConfiguration = appConfiguration;
            _analyticsLogger = analyticsLogger;
            _userService = userService;
            DialogService = dialogService;

            _timer = timer;
            // Ticks refetch the list, but the timer only runs between ViewWillAppear and
            // ViewWillDisappear.
            _timer.Elapsed += OnTimedEvent;

            TrackedVehiclesCommand = new RelayCommand(() => NavigationService?.NavigateToTrackedVehicles());
            LotsWaitingCommand = new RelayCommand(() => NavigationService?.NavigateToLotsWaiting());
            TabRefocusCommand = new RelayCommand(HandleTabRefocus);

            // The mapper must exist before the CollectionChanged hookup below, because VehicleList
            // reads _mapper.MappedElements.
            _mapper = new ObservableCollectionMapper<InventorySummary, VehicleCellViewModel>(_upNextVehiclesService.TimelineLots, CellMapping);
            LotsWaitingList = _upNextVehiclesService.LotsWaiting;

            VehicleList.CollectionChanged += VehicleListCollectionChanged;
            LotsWaitingList.CollectionChanged += WaitingLotsCollectionChanged;

            // Starts in Content when either service collection already holds items; otherwise it
            // shows Loading until the first fetch settles the state.
            ListViewState.CurrentState = HasContent() ? ViewState.State.Content : ViewState.State.Loading;
        }

        public interface INavigationService : IVehicleNoteNavigationService, IVehicleDetailsNavigationService, ILiveSaleNavigationService
        {
            void NavigateToTrackedVehicles();
            void NavigateToLotsWaiting();
        }

        public INavigationService NavigationService
        {
            get; set;
        }

        public ViewState ListViewState { get; } = new ViewState();
        public IDialogService DialogService { get; }

        public RelayCommand TrackedVehiclesCommand { get; }
        public RelayCommand LotsWaitingCommand { get; }
        public RelayCommand TabRefocusCommand { get; }

        /// <summary>
        /// Mapper output, so it changes only when the service's TimelineLots changes.
        /// </summary>
        public ObservableCollection<VehicleCellViewModel> VehicleList => _mapper.MappedElements;
        public ObservableCollection<InventorySummary> LotsWaitingList { get; }

        public string EmptyListText => AppResources.EmptyUpNextListMessage;
        public string LoadingText => AppResources.LoadingTrackedVehiclesMessage;

        public string HeaderVehicleCountText => FormatVehicleCount();

        public string HeaderLocationText => AppResources.AllCentres;

        public string FooterTimelineLotsWaitingText => AppResources.UpNextFooterTimelineLotsWaitingText;

        public string FooterNoAvailableVehiclesText
        {
            get => _footerNoAvailableVehiclesText;
            set => Set(ref _footerNoAvailableVehiclesText, value);
        }

        public string FooterLotsWaitingText
        {
            get => _footerLotsWaitingText;
            set => Set(ref _footerLotsWaitingText, value);
        }

        public FooterState FooterState
        {
            get => _footerState;
            set => Set(ref _footerState, value);
        }

        public string FooterTrackedVehiclesButtonText => AppResources.UpNextFooterTrackedVehiclesButtonText;

        /// <summary>
        /// The setter raises no change notification. Any non-null value navigates to vehicle
        /// details, even when the same cell is assigned again; null is ignored.
        /// </summary>
        public VehicleCellViewModel SelectedVehicle
        {
            get => _selectedVehicle;
            set
            {
                _selectedVehicle = value;
                HandleVehicleSelectionChanged(_selectedVehicle);
            }
        }

        /// <summary>
        /// Set on entry and cleared in the finally block, so errors and cancellations release it.
        /// </summary>
        public bool FetchVehiclesInProgress { get; private set; }

        public virtual async Task FetchVehiclesAsync()
        {
            // Overlapping triggers such as a timer tick during a notification fetch return at once
            // instead of queueing, so the caller's task finishes without a new fetch.
            if (FetchVehiclesInProgress)
            {
                return;
            }

            // Loading is shown only when nothing is on screen, so a background refresh keeps
            // existing rows visible.
            if (!HasContent()) {
                ListViewState.CurrentState = ViewState.State.Loading;
            }

            try
            {
                FetchVehiclesInProgress = true;
                _upNextRequestCancellationTokenSource = new CancellationTokenSource();
                await _upNextVehiclesService.FetchUpNextInventoryAsync(_upNextRequestCancellationTokenSource.Token);

                // The state is decided from the collections after the service call has finished.
                // Either collection holding items means Content, with the footer refreshed first.
                if (HasContent())
                {
                    FormatFooter();
                    ListViewState.CurrentState = ViewState.State.Content;
                }
                else
                {
                    ListViewState.CurrentState = ViewState.State.NoContent;
                }
            }
            catch (RequestCanceledDueToNoReauthException)
            {
                // don't do anything for canceled requests
            }
            catch (OperationCanceledException)
            {
            }
            catch (ApiException)
            {
                // HandleErrorInBackground is async void and is not awaited, so the finally block
                // clears the in-progress flag before the dialog is answered. That lets a Retry
                // start a real fetch.
                HandleErrorInBackground();
            }
            finally
            {
                // Runs on success, on each caught exception and on any other exception, so one
                // failure cannot block later fetches.
                FetchVehiclesInProgress = false;
            }
        }

        public void SafeDispose()
        {
            // Detaches only the collection handlers attached in the constructor, so changes to the
            // service collections stop reaching this instance.
            VehicleList.CollectionChanged -= VehicleListCollectionChanged;
            LotsWaitingList.CollectionChanged -= WaitingLotsCollectionChanged;
        }

        public async Task ViewWillAppear()
        {
            // Formats the footer from the data already held, so it is correct before the fetch
            // completes.
            FormatFooter();
            StartTimer();
            RegisterForNotificationMessages();
            LogViewWillAppear();
            await FetchVehiclesAsync();
        }

        public void ViewWillDisappear()
        {
            StopTimer();
            UnregisterForNotificationMessages();
            // When the service honours the token, the fetch ends in the OperationCanceledException
            // catch and leaves the view state unchanged.
            _upNextRequestCancellationTokenSource?.Cancel();
        }

        public async Task OnUntrackTappedAsync(VehicleCellViewModel vehicleCellViewModel)
        {
            try
            {
                // The row is not removed here. On an ApiException only the footer is reformatted,
                // and no dialog is shown.
                await _trackingService.UntrackVehicleAsync(vehicleCellViewModel.RegistrationNumber, vehicleCellViewModel.InventorySummary.SaleSummary.SaleCode, vehicleCellViewModel.InventoryId);
            }
            catch (RequestCanceledDueToNoReauthException)
            {
                // don't do anything for canceled requests
            }
            catch (ApiException)
            {
                FormatFooter();
            }
        }

        public void OnOpenVdp(VehicleCellViewModel vehicleCellViewModel)
        {

        }

        public void OnNotesTapped(VehicleCellViewModel vehicleCellViewModel)
        {
            // The note screen receives the whole cell view model rather than its summary.
            var input = new VehicleNoteViewInput(vehicleCellViewModel);
            NavigationService?.NavigateToVehicleNote(input);
        }

        public void OnEnterSale(VehicleCellViewModel vehicleCellViewModel)
        {
            // Analytics are logged before navigating, using the same sale summary that feeds the
            // live-sale input.
            LogEnterSale(vehicleCellViewModel.InventorySummary);

            var input = new LiveSaleViewInput
            {
                SaleCode = vehicleCellViewModel.InventorySummary.SaleSummary.SaleCode,
                LolSaleCode = vehicleCellViewModel.InventorySummary.SaleSummary.LolSaleCode,
                SaleName = vehicleCellViewModel.InventorySummary.SaleSummary.SaleTypeName,
                SaleLocation = vehicleCellViewModel.InventorySummary.SaleSummary.SaleLocation,
                HallName = vehicleCellViewModel.InventorySummary.SaleSummary.HallName
            };
            NavigationService.NavigateToLiveSale(input);
        }

        private void StartTimer()
        {
            _timer.Start();
        }

        private void StopTimer()
        {
            _timer.Stop();
        }

        /// <summary>
        /// Async void because it is an event handler; the in-progress guard drops ticks that arrive
        /// during a fetch.
        /// </summary>
        private async void OnTimedEvent(object sender, EventArgs e)
        {
            await FetchVehiclesAsync();
        }

        private void RegisterForNotificationMessages()
        {
            // Uses the Messenger.Default instance passed to the base constructor, with
            // registration keyed to this instance so the matching Unregister removes it.
            MessengerInstance.Register<NotificationReceivedMessage>(this, OnNotificationReceived);
        }

        private void UnregisterForNotificationMessages()
        {
            MessengerInstance.Unregister<NotificationReceivedMessage>(this, OnNotificationReceived);
        }

        private async void OnNotificationReceived(NotificationReceivedMessage notificationReceivedMessage)
        {
            await FetchVehiclesAsync();
        }

        private async void HandleErrorInBackground()
        {
            // A true result is treated as Retry and starts a new fetch; any other answer settles
            // the state from the data already held.
            var retry = await DialogService.ShowMessage(AppResources.ServiceUnavailableTitle, AppResources.ServiceUnavailableMessage, AppResources.Retry, AppResources.Cancel);

            if (retry)
            {
                await FetchVehiclesAsync();
            }
            else
            {
                // Without this, a failed first load would stay on Loading after the user cancels.
                if (!HasContent())
                {
                    ListViewState.CurrentState = ViewState.State.NoContent;
                }
                else
                {
                    ListViewState.CurrentState = ViewState.State.Content;
                }
            }
        }

        private void LogViewWillAppear()
        {
            _analyticsLogger.LogState(ScreenState);
        }

        private void LogTabRefocus()
        {
            _analyticsLogger.LogAction(TabRefocusAction);
        }

        private void LogEnterSale(InventorySummary inventorySummary)
        {
            // lotsAway carries the number only when LotsAway has a value and the type is
            // Available, for example 3 with Available gives "3"; a null count or any other type
            // gives LotsAwayNotAvailable.
            var extraFields = new Dictionary<string, string>()
            {
                { "peepSaleID", inventorySummary.SaleSummary.SaleCode },
                { "lolSaleID", inventorySummary.SaleSummary.LolSaleCode },
                { "lotID", inventorySummary.LotSummary.LotNumber },
                { "VRM", inventorySummary.VehicleSummary.RegistrationNumber },
                { "lotsAway", inventorySummary.LotSummary.LotsAway != null && inventorySummary.LotSummary.LotAwayType == LotAwayType.Available ? $"{inventorySummary.LotSummary.LotsAway.Value}" : LotsAwayNotAvailable }
            };

            _analyticsLogger.LogAction(EnterSaleAction, extraFields, false);
        }

        private async void HandleTabRefocus()
        {
            LogTabRefocus();
            await FetchVehiclesAsync();
        }

        private async void VehicleListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:

                    // A count of 1 after an Add means the list went from empty to one vehicle,
                    // which is the only Add that changes state.
                    if (VehicleList.Count == 1)
                    {
                        ListViewState.CurrentState = ViewState.State.Content;
                    }

                    break;

                case NotifyCollectionChangedAction.Remove:

                    if (!HasContent())
                    {
                        // Waits the configured animation time so the last row can animate out
                        // before the empty state replaces the list. The check is repeated because
                        // items may arrive during the delay.
                        await _taskDelayer.Delay(TimeSpan.FromMilliseconds(_appConfiguration.VehicleListOperationAnimationDurationMilliseconds));

                        if (!HasContent())
                        {
                            ListViewState.CurrentState = ViewState.State.NoContent;
                        }
                    }
                    else
                    {
                        // Only removals that leave content reformat the footer here; adds do not.
                        FormatFooter();
                    }

                    break;
            }

            // Raised for every action, including ones the switch ignores, such as Reset, Replace
            // and Move.
            RaisePropertyChanged(nameof(HeaderVehicleCountText));
        }

        private void WaitingLotsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The header count includes waiting lots, so it is refreshed along with the footer.
            FormatFooter();
            RaisePropertyChanged(nameof(HeaderVehicleCountText));
        }

        private void FormatFooter()
        {
            // Shows the empty-list message in the footer only when no vehicles remain.
            FooterNoAvailableVehiclesText = !VehicleList.Any() ? AppResources.EmptyUpNextListMessage : string.Empty;

            // This footer state is chosen whenever no lots are waiting, whether or not vehicles
            // exist.
            if (!LotsWaitingList.Any())
            {
                FooterLotsWaitingText = string.Empty;
                FooterState = FooterState.AvailableVehiclesAndNoLotsWaiting;
                return;
            }

            if (LotsWaitingList.Count == 1)
            {
                FooterLotsWaitingText = AppResources.UpNextFooterLotsWaitingSingularMessage;
            }
            else
            {
                // For example, 4 waiting lots format the plural message with 4.
                FooterLotsWaitingText = string.Format(AppResources.UpNextFooterLotsWaitingPluralMessage, LotsWaitingList.Count);
            }

            // Here at least one lot is waiting, so the state depends only on whether vehicles
            // exist.
            FooterState = VehicleList.Any() ? FooterState.AvailableVehiclesAndLotsWaiting : FooterState.NoAvailableVehiclesAndLotsWaiting;
        }

        private bool HasContent()
        {
            // Content means either collection has items, so waiting lots alone keep the list out
            // of NoContent.
            return VehicleList.Any() || LotsWaitingList.Any();
        }

        private VehicleCellViewModel CellMapping(InventorySummary inventorySummary)
        {
            // Each cell gets this instance as its listener and the user as it is at the moment the
            // cell is mapped.
            return VehicleCellViewModel.CreateForUpNextScreen(inventorySummary, this, _analyticsLogger, _userService.User);
        }

        private void HandleVehicleSelectionChanged(VehicleCellViewModel vehicleCellViewModel)
        {
            if (vehicleCellViewModel == null)
            {
                return;
            }

            NavigationService?.NavigateToVehicleDetails(new VehicleDetailsViewInput(vehicleCellViewModel.InventorySummary));
        }

        private string FormatVehicleCount()
        {
            // Counts both collections: 2 vehicles plus 1 waiting lot gives 3 and the plural text.
            // Only a total of exactly 1 uses the singular text, so 0 also uses the plural format.
            var vehicleCount = LotsWaitingList.Count + VehicleList.Count;

            if (vehicleCount == 1)
            {
                return AppResources.UpNextHeaderVehicleCountSingular;
            }
            else
            {
                return string.Format(AppResources.UpNextHeaderVehicleCountPlural, vehicleCount);
            }
        }
    }
}
