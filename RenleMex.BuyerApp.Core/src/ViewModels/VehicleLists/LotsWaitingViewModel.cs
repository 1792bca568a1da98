/*
 * Presents the lots-waiting vehicle list by mirroring the service's LotsWaiting collection as cell
 * view models, and switches the list view state between content and empty. The constructor builds
 * a mapper that turns each InventorySummary into a cell through CellMapping and passes this object
 * as the cell listener, so cell taps come back through the listener methods. Changes to the mapped
 * list drive ListViewState after a configured delay, and SafeDispose removes the subscription made
 * in the constructor. Selecting a vehicle or tapping notes navigates through NavigationService,
 * which is assigned after construction; until then those actions do nothing.
 */
using System;
using System.Collections.Generic;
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

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleLists;

public partial class LotsWaitingViewModel : ViewModelBase, VehicleCellViewModel.IVehicleCellViewModelListener, ISafeDisposable
{
    IUpNextVehiclesService _upNextVehiclesService;
    ITrackingService _trackingService;
    ITaskDelayer _taskDelayer;
    IAppConfiguration _appConfiguration;
    IAnalyticsLogger _analyticsLogger;
    ObservableCollectionMapper<InventorySummary, VehicleCellViewModel> _mapper;
    VehicleCellViewModel _selectedVehicle;

    public ViewState ListViewState { get; } = new ViewState();
    
    public LotsWaitingViewModel(
        IUpNextVehiclesService upNextVehiclesService,
        ITrackingService trackingService,
        ITaskDelayer taskDelayer,
        IAppConfiguration appConfiguration,
        IAnalyticsLogger analyticsLogger)
    {
        _upNextVehiclesService = upNextVehiclesService;
        _trackingService = trackingService;
        _taskDelayer = taskDelayer;
        _appConfiguration = appConfiguration;
        _analyticsLogger = analyticsLogger;
        // The mapper must exist before the next line, because VehicleList reads its
        // MappedElements.
        _mapper = new ObservableCollectionMapper<InventorySummary, VehicleCellViewModel>(_upNextVehiclesService.LotsWaiting, CellMapping);
        VehicleList.CollectionChanged += OnCollectionChanged;
        // Sets the starting state from whatever the mapped list already holds, because collection
        // events only report later changes.
        ListViewState.CurrentState = VehicleList.Any() ? ViewState.State.Content : ViewState.State.NoContent;
    }

    public interface INavigationService : IVehicleNoteNavigationService, IVehicleDetailsNavigationService
    {
    }

    public string Title => AppResources.LotsWaitingTitle;
    public string NoLotsWaitingMessage => AppResources.NoLotsWaitingMessage;
    public INavigationService NavigationService { get; set; }
    public ObservableCollection<VehicleCellViewModel> VehicleList => _mapper.MappedElements;
    /// <summary>
    /// Raises no change notification; assigning any non-null cell, even the same one again, opens
    /// its details, and null is ignored.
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

    public void SafeDispose()
    {
        VehicleList.CollectionChanged -= OnCollectionChanged;
    }

    string _screenName = "Lots_waiting";

    void LogViewWillAppear()
    {
        _analyticsLogger.LogState(_screenName); 
    }

    public void ViewWillAppear()
    {
        LogViewWillAppear();
    }
    
    #region IVehicleCellViewModelListener

    public void OnOpenVdp(VehicleCellViewModel vehicleCellViewModel)
    {
    }

    public void OnNotesTapped(VehicleCellViewModel vehicleCellViewModel)
    {
        var input = new VehicleNoteViewInput(vehicleCellViewModel);
        NavigationService?.NavigateToVehicleNote(input);
    }

    /// <summary>
    /// Only ApiException is swallowed, so a failed untrack shows nothing to the user; other
    /// exception types reach the caller.
    /// </summary>
    public async Task OnUntrackTappedAsync(VehicleCellViewModel vehicleCellViewModel)
    {
        try
        {
            await _trackingService.UntrackVehicleAsync(
                vehicleCellViewModel.RegistrationNumber,
                vehicleCellViewModel.InventorySummary.SaleSummary.SaleCode,
                vehicleCellViewModel.InventoryId);
        }
        catch (ApiException)
        {
            // Suppress
        }
    }

    public void OnEnterSale(VehicleCellViewModel vehicleCellViewModel)
    {
    }

    #endregion

    VehicleCellViewModel CellMapping(InventorySummary inventorySummary)
    {
        return VehicleCellViewModel.CreateForLotsWaitingScreen(inventorySummary, this, _analyticsLogger);
    }

    /// <summary>
    /// Async void because it is an event handler; each branch waits the configured animation
    /// duration before it changes ListViewState.
    /// </summary>
    async void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // When NewItems.Count equals the whole count, the list was empty before the add: adding 3
        // items to an empty list gives 3 == 3 and shows Content, while adding 1 item to a list of
        // 2 compares 1 with 3 and leaves the state alone.
        if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems.Count == VehicleList.Count)
        {
            await _taskDelayer.Delay(TimeSpan.FromMilliseconds(_appConfiguration.VehicleListOperationAnimationDurationMilliseconds));
            ListViewState.CurrentState = ViewState.State.Content;
        }

        // Only a removal that leaves the list empty switches to NoContent, and emptiness is
        // checked before the delay.
        if (e.Action == NotifyCollectionChangedAction.Remove)
        {
            if (!VehicleList.Any())
            {
                await _taskDelayer.Delay(TimeSpan.FromMilliseconds(_appConfiguration.VehicleListOperationAnimationDurationMilliseconds));
                ListViewState.CurrentState = ViewState.State.NoContent;
            }
        }

        // Here the delay comes first and emptiness is checked after it, so items added in the
        // meantime keep the current state; a reset never sets Content itself.
        if (e.Action == NotifyCollectionChangedAction.Reset)
        {
            await _taskDelayer.Delay(TimeSpan.FromMilliseconds(_appConfiguration.VehicleListOperationAnimationDurationMilliseconds));
            if (!VehicleList.Any())
            {
                ListViewState.CurrentState = ViewState.State.NoContent;
            }
        }
    }

    void HandleVehicleSelectionChanged(VehicleCellViewModel vehicleCellViewModel)
    {
        // A null selection does not navigate.
        if (vehicleCellViewModel == null)
        {
            return;
        }

        NavigationService?.NavigateToVehicleDetails(new VehicleDetailsViewInput(vehicleCellViewModel.InventorySummary));
    }
}
