/*
 * Backs a screen that lists tracked vehicles grouped by sale date. It is driven by the shared
 * tracking service's TrackedLots collection, which a mapper turns into sections and cells exposed
 * as VehicleGroups. Fetches triggered by the view appearing or the tab being refocused all go
 * through FetchVehiclesAsync. That method blocks overlapping fetches and moves ListViewState
 * between Loading, Content and NoContent, and an API failure opens a retry dialog. A
 * collection-change handler also switches the state after an animation delay when the list fills
 * from empty or becomes empty. SafeDispose detaches both the handler and the mapper from the
 * shared collection.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Configuration;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.Views;
using RenleMex.BuyerApp.Core.Views.Navigation;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleLists
{
    public partial class TrackedVehiclesViewModel : ViewModelBase, VehicleCellViewModel.IVehicleCellViewModelListener, ISafeDisposable
    {
        /// <summary>
        /// Analytics screen-state name, logged each time the view is about to appear.
        /// </summary>
        private const string ScreenState = "Tracked";
        /// <summary>
        /// Analytics action name, logged when the already visible tab is selected again.
        /// </summary>
        private const string TabRefocusAction = "Tracked_Manual_refresh";
        private ITrackingService _trackingService;
        private IAnalyticsLogger _analyticsLogger;
        private ITaskDelayer _taskDelayer;
        private IAppConfiguration _appConfiguration;
        /// <summary>
        /// Backing field for SelectedVehicle; the property setter, not this field, triggers
        /// navigation.
        /// </summary>
        private VehicleCellViewModel _selectedVehicle;

        public TrackedVehiclesViewModel(
            ITrackingService trackingService,
            ITaskDelayer taskDelayer,
            IAppConfiguration appConfiguration,
            IAnalyticsLogger analyticsLogger,
            IDialogService dialogService
        )
        {
            _trackingService = trackingService;
            _analyticsLogger = analyticsLogger;
            _taskDelayer = taskDelayer;
            _appConfiguration = appConfiguration;
            DialogService = dialogService;

            TabRefocusCommand = new RelayCommand(HandleTabRefocus, false);

            // Each InventorySummary becomes a section from MapKey (its sale date) and a cell from
            // MapItem, so VehicleGroups already reflects lots the service held before this
            // constructor ran.
            _mapper = new ObservableGroupCollectionMapper<InventorySummary, VehiclesSectionViewModel, VehicleCellViewModel>(_trackingService.TrackedLots, MapKey, MapItem);
            // This subscription holds this view model from the shared collection, so SafeDispose
            // must remove it.
            _trackingService.TrackedLots.CollectionChanged += OnPlainTrackedLotsCollectionChanged;

            // Vehicles already held by the shared tracking service show at once; otherwise the
            // screen starts in NoContent until the first fetch.
            ListViewState.CurrentState = VehicleGroups.Any() ? ViewState.State.Content : ViewState.State.NoContent;
        }

        public ViewState ListViewState { get; } = new ViewState();

        public interface INavigationService : IVehicleNoteNavigationService, IVehicleDetailsNavigationService
        {
        }

        /// <summary>
        /// May be null; callers use ?. so taps simply do nothing until it is set.
        /// </summary>
        public INavigationService NavigationService { get; set; }

        public IDialogService DialogService { get; }

        public RelayCommand TabRefocusCommand { get; }

        public ObservableCollection<ObservableGroupCollection<VehiclesSectionViewModel, VehicleCellViewModel>> VehicleGroups =>
            _mapper.MappedElements;

        public string Title => AppResources.TrackedVehiclesTitle;

        public string EmptyListText => AppResources.EmptyTrackedVehiclesListMessage;

        public string LoadingText => AppResources.LoadingTrackedVehiclesMessage;

        public VehicleCellViewModel SelectedVehicle
        {
            get => _selectedVehicle;
            set
            {
                _selectedVehicle = value;
                // Runs on every set, so assigning the same non-null cell again navigates again.
                HandleVehicleSelectionChanged(_selectedVehicle);
            }
        }

        /// <summary>
        /// Set only inside the try so the finally always clears it, even when the fetch throws.
        /// </summary>
        private bool FetchVehiclesInProgress { get; set; }

        private ObservableGroupCollectionMapper<InventorySummary, VehiclesSectionViewModel, VehicleCellViewModel> _mapper;

        public void SafeDispose()
        {
            _trackingService.TrackedLots.CollectionChanged -= OnPlainTrackedLotsCollectionChanged;
            _mapper.SafeDispose();
        }

        public async Task ViewWillAppear()
        {
            LogViewWillAppear();
            await FetchVehiclesAsync();
        }

        /// <summary>
        /// A second call while one is awaiting returns at once, so a tab refocus during a fetch is
        /// ignored; the final state is read from VehicleGroups, which the mapper keeps in step with
        /// TrackedLots.
        /// </summary>
        public virtual async Task FetchVehiclesAsync()
        {
            if (FetchVehiclesInProgress)
            {
                return;
            }

            // We don't want to show the user the loading view for every fetch, only for the first and when
            // the list is empty. Otherwise, it will be distracting to the user while they are navigating
            // back and forth from this screen.
            if (!VehicleGroups.Any())
            {
                ListViewState.CurrentState = ViewState.State.Loading;
            }

            try
            {
                FetchVehiclesInProgress = true;

                await _trackingService.FetchInventoryAsync();

                if (VehicleGroups.Any())
                {
                    ListViewState.CurrentState = ViewState.State.Content;
                }
                else
                {
                    ListViewState.CurrentState = ViewState.State.NoContent;
                }
            }
            catch (RequestCanceledDueToNoReauthException)
            {
                // do nothing
            }
            catch (ApiException)
            {
                #pragma warning disable CS4014
                // Not awaited so this method's finally clears FetchVehiclesInProgress before the
                // user answers; if it were awaited, a Retry would hit the in-progress guard and
                // return without fetching.
                HandleErrorInBackground();
                #pragma warning restore CS4014
            }
            finally
            {
                FetchVehiclesInProgress = false;
            }
        }

        /// <summary>
        /// ApiException is swallowed here, so a failed untrack shows no dialog and this method
        /// leaves the state untouched.
        /// </summary>
        public async Task OnUntrackTappedAsync(VehicleCellViewModel vehicleCellViewModel)
        {
            try
            {
                await _trackingService.UntrackVehicleAsync(vehicleCellViewModel.RegistrationNumber, vehicleCellViewModel.InventorySummary.SaleSummary.SaleCode, vehicleCellViewModel.InventoryId);
            }
            catch (ApiException)
            {
            }
        }

        public void OnOpenVdp(VehicleCellViewModel vehicleCellViewModel)
        {
        }

        public void OnNotesTapped(VehicleCellViewModel vehicleCellViewModel)
        {
            // Open modal for comments input
            var navigationInput = new VehicleNoteViewInput(vehicleCellViewModel);
            // The cell view model itself is passed on, so the note screen works against the same
            // cell instance.
            NavigationService?.NavigateToVehicleNote(navigationInput);
        }

        public void OnEnterSale(VehicleCellViewModel vehicleCellViewModel)
        {
        }

        #pragma warning disable CS4014
        /// <summary>
        /// async void, so exceptions from the dialog or the retried fetch never reach the caller. A
        /// retry can end in another ApiException and so another dialog. On cancel, the state is
        /// recomputed so a Loading view set before the failed fetch does not stay on screen.
        /// </summary>
        private async void HandleErrorInBackground()
        {
            var didConfirmRetry = await DialogService.ShowMessage
            (
                AppResources.ServiceUnavailableTitle,
                AppResources.ServiceUnavailableMessage,
                AppResources.Retry,
                AppResources.Cancel
            );

            if (didConfirmRetry)
            {
                await FetchVehiclesAsync();
            }
            else
            {
                if (!VehicleGroups.Any())
                {
                    ListViewState.CurrentState = ViewState.State.NoContent;
                }
                else
                {
                    ListViewState.CurrentState = ViewState.State.Content;
                }
            }
        }
        #pragma warning restore CS4014

        #pragma warning disable CS4014
        /// <summary>
        /// async void because RelayCommand only accepts an Action; the command is the sole entry
        /// point here.
        /// </summary>
        private async void HandleTabRefocus()
        {
            LogTabRefocus();
            await FetchVehiclesAsync();
        }
        #pragma warning restore CS4014

        private VehiclesSectionViewModel MapKey(InventorySummary inventorySummary)
        {
            // One section per lot, built from that lot's sale date.
            return new VehiclesSectionViewModel(inventorySummary.SaleSummary.SaleDate);
        }

        private VehicleCellViewModel MapItem(InventorySummary inventorySummary)
        {
            // Passes this view model as the cell's listener, so the cell's note, untrack and sale
            // callbacks land in this class.
            return VehicleCellViewModel.CreateForTrackedVehiclesScreen(inventorySummary, this, _analyticsLogger);
        }

        private void LogViewWillAppear()
        {
            _analyticsLogger.LogState(ScreenState, null);
        }

        private void LogTabRefocus()
        {
            _analyticsLogger.LogAction(TabRefocusAction, null, false);
        }

        private void HandleVehicleSelectionChanged(VehicleCellViewModel vehicleCellViewModel)
        {
            if (vehicleCellViewModel == null)
            {
                return;
            }

            var navigationInput = new VehicleDetailsViewInput(vehicleCellViewModel.InventorySummary);
            NavigationService?.NavigateToVehicleDetails(navigationInput);
        }

        /// <summary>
        /// Example for Add: an empty list that receives 3 lots in one event has NewItems.Count 3
        /// equal to Count 3, so Content is shown after the delay. Adding 1 lot to a list of 3 gives
        /// 1 versus 4, so the state is left alone. Remove switches to NoContent only once the list
        /// is empty. Other actions, such as Reset, are ignored.
        /// </summary>
        private async void OnPlainTrackedLotsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                var areAllVehiclesAdded = e.NewItems.Count == _trackingService.TrackedLots.Count;

                if (areAllVehiclesAdded)
                {
                    // Waits for the configured row animation length before swapping state, so the
                    // list animation is not cut off by the view change.
                    await _taskDelayer.Delay(TimeSpan.FromMilliseconds(_appConfiguration.VehicleListOperationAnimationDurationMilliseconds));
                    ListViewState.CurrentState = ViewState.State.Content;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                var areAllVehiclesRemoved = !_trackingService.TrackedLots.Any();

                if (areAllVehiclesRemoved)
                {
                    await _taskDelayer.Delay(TimeSpan.FromMilliseconds(_appConfiguration.VehicleListOperationAnimationDurationMilliseconds));
                    ListViewState.CurrentState = ViewState.State.NoContent;
                }
            }
        }
    }
}
