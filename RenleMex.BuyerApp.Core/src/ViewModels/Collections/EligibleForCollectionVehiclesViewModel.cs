/*
 * Presents vehicles whose collection is not yet booked as an accordion list grouped by location,
 * where one location opens at a time and selections stay within it. SetupWithCollectionVehicles
 * fills two parallel collections: AllLocationGroups holds every vehicle cell for each location,
 * while DisplayedLocationGroups holds header view models whose item lists stay empty until opened.
 * Header taps reach CurrentlyOpenedLocation, which moves that location's cells into view. Cell
 * selection callbacks maintain SelectedVehicles and header states, and the book command sends the
 * selected vehicles and the open location to NavigationService.
 */
using System.Collections.Generic;
using System.Linq;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Resx;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.Collections;

public class EligibleForCollectionVehiclesViewModel : ViewModelBase, EligibleForCollectionVehicleCellViewModel.IEligibleForCollectionVehicleCellListener
{
    public interface INavigationService
    {
        void NavigateToBookCollection(BookCollectionViewModel.BookCollectionInput bookCollectionInput);
    }
    
    private const string EligibleVehiclesScreenName = "collections:eligible-for-collection";
    private const string NumberOfAvailableVehicles = "number-of-vehicles-available";
    
    private IAnalyticsLogger _analyticsLogger;
    private string _currentlyOpenedLocation;
    /// <summary>
    /// Gates analytics so no count is logged before the first SetupWithCollectionVehicles call.
    /// </summary>
    private bool _hasReceivedVehicles = false;
    
    /// <summary>
    /// One entry per location, but only the opened location's group contains vehicle cells; the
    /// rest hold just their header.
    /// </summary>
    public SmartObservableCollection<ObservableGroupCollection<CollectionLocationGroupViewModel, EligibleForCollectionVehicleCellViewModel>> DisplayedLocationGroups { get; } = new();
    public SmartObservableCollection<EligibleForCollectionVehicleCellViewModel> SelectedVehicles { get; } = new();

    /// <summary>
    /// Full, unchanging source of cells per location, keyed by location name, from which opened
    /// groups are refilled.
    /// </summary>
    private SmartObservableCollection<ObservableGroupCollection<string, EligibleForCollectionVehicleCellViewModel>> AllLocationGroups { get; } = new();
    
    public EligibleForCollectionVehiclesViewModel(IAnalyticsLogger analyticsLogger)
    {
        _analyticsLogger = analyticsLogger;
        ClearSelectionsCommand = new RelayCommand(ClearSelections);
        BookCollectionCommand = new RelayCommand(NavigateToBookCollection);
    }
    
    private void LogViewWillAppear()
    {
        if (!_hasReceivedVehicles)
        {
            return;
        }

        Dictionary<string, string> logInfo = new Dictionary<string, string>();
        // Counts across AllLocationGroups rather than the displayed groups, which only hold the
        // open location's cells; groups of 2 and 3 vehicles log "5".
        var vehiclesCount = AllLocationGroups.SelectMany(group => group).Count();
        logInfo[NumberOfAvailableVehicles] = $"{vehiclesCount}";
        _analyticsLogger.LogState(EligibleVehiclesScreenName, logInfo);
    }
    
    public bool ShouldDisplayBottomSection => HasSelections;
    
    /// <summary>
    /// A count of 1 gives the singular text; any other count, including 0, gives e.g. "3 " followed
    /// by the plural text.
    /// </summary>
    public string NumberOfSelectedVehicles => SelectedVehicles.Count == 1 ? AppResources.SelectedVehiclesSingularText : $"{SelectedVehicles.Count} {AppResources.SelectedVehiclesPluralText}";

    public INavigationService NavigationService { get; set; }
    
    public string EligibleForCollectionVehiclesNoContentTitle => AppResources.NoCollectionsTitle;
    public string EligibleForCollectionVehiclesNoContentMessage => AppResources.EligibleForCollectionVehiclesNoContentText;
    public string ClearSelectionsButtonText => AppResources.Cancel;
    public string BookCollectionButtonText => AppResources.BookCollectionButtonTitle;
    public bool ShouldDisplayNoContentView => !AllLocationGroups.Any();
    
    public RelayCommand ClearSelectionsCommand { get; }
    public RelayCommand BookCollectionCommand { get; }

    private string CurrentlyOpenedLocation
    {
        get => _currentlyOpenedLocation;
        set
        {
            // Collapses the previously expanded header before another opens; skipped on the first
            // open, when no location is current yet.
            if (value != _currentlyOpenedLocation && _currentlyOpenedLocation != null)
            {
                var oldGroup = DisplayedLocationGroups.FirstOrDefault(group => group.Key.IsExpanded);
                if (oldGroup != null)
                {
                    oldGroup.Key.IsExpanded = false;
                }
            }
            
            if (value != _currentlyOpenedLocation)
            {
                // Empties every displayed group, so after the switch only the new location shows
                // cells.
                foreach (var group in DisplayedLocationGroups)
                {
                    foreach (var vehicle in group.ToList())
                    {
                        group.Remove(vehicle);
                    }
                }

                // Relies on value naming a location created during setup, since both lookups are
                // used without null checks.
                var newGroup = DisplayedLocationGroups.FirstOrDefault(group => group.Key.LocationName == value);
                var vehicles = AllLocationGroups.FirstOrDefault(group => group.Key == value);
                foreach (var vehicle in vehicles)
                {
                    newGroup.Add(vehicle);
                }

                newGroup.Key.IsExpanded = true;
                _currentlyOpenedLocation = value;
            }
            else
            {
                // Tapping the open location again collapses it only when none of its vehicles are
                // selected; with selections it stays open.
                if (!HasSelections)
                {
                    var newGroup = DisplayedLocationGroups.FirstOrDefault(group => group.Key.LocationName == value);
                    foreach (var vehicle in newGroup?.ToList())
                    {
                        newGroup.Remove(vehicle);
                    }

                    newGroup.Key.IsExpanded = false;
                    _currentlyOpenedLocation = null;
                }
            }
        }
    }
    
    private bool HasSelections
    {
        get
        {
            // Selections are read from the displayed cells of the open group, so with no location
            // open this is always false.
            var group = DisplayedLocationGroups.FirstOrDefault(group => group.Key.LocationName == CurrentlyOpenedLocation);
            if (group == null)
            {
                return false;
            }
            
            return group.Where(vehicle => vehicle.IsSelected).Any();
        }
    }
    
    public void ViewDidAppear()
    {
        LogViewWillAppear();
    }

    public void SetupWithCollectionVehicles(RenleMex.BuyerApp.Api.Data.BuyerApi.Collections vehicles)
    {
        // Keeps only CollectionNotBooked vehicles, sorted by location then description, so groups
        // and their cells appear in that order.
        var locationGroups = vehicles.Vehicles
            .Where(vehicle => vehicle.CollectionStatus == CollectionStatus.CollectionNotBooked)
            .OrderBy(vehicle => vehicle.LocationName)
            .ThenBy(vehicle => vehicle.PrimaryDescription)
            .GroupBy(item => item.LocationName)
            .ToList();
        
        // All three collections are rebuilt, so earlier selections and opened groups do not carry
        // over.
        DisplayedLocationGroups.Clear();
        AllLocationGroups.Clear();
        SelectedVehicles.Clear();
        
        foreach (var locationName in locationGroups)
        {
            var vehiclesForLocation = new ObservableGroupCollection<string, EligibleForCollectionVehicleCellViewModel>(locationName.Key);
            // Each header receives the vehicle count and OnGroupSelected, linking header taps to
            // CurrentlyOpenedLocation.
            var groupCollection = new ObservableGroupCollection<CollectionLocationGroupViewModel, EligibleForCollectionVehicleCellViewModel>(new CollectionLocationGroupViewModel(_analyticsLogger, locationName.Key, locationName.Count(), "collection-branch", OnGroupSelected));
            foreach (var vehicle in locationName)
            {
                // Each cell reports selection changes to OnSelectionChanged and uses this instance
                // as its listener for booking taps.
                vehiclesForLocation.Add(new EligibleForCollectionVehicleCellViewModel(vehicle, OnSelectionChanged, this));
            }

            AllLocationGroups.Add(vehiclesForLocation);
            DisplayedLocationGroups.Add(groupCollection);
        }

        _hasReceivedVehicles = true;
        LogViewWillAppear();
        RaisePropertyChanged(nameof(ShouldDisplayNoContentView));
        RaisePropertyChanged(nameof(ShouldDisplayBottomSection));
        RaisePropertyChanged(nameof(NumberOfSelectedVehicles));
    }

    /// <summary>
    /// Forwards booking input built by a cell; navigation is skipped when NavigationService is
    /// unset.
    /// </summary>
    public void OnBookCollectionTapped(BookCollectionViewModel.BookCollectionInput bookCollectionInput)
    {
        NavigationService?.NavigateToBookCollection(bookCollectionInput);
    }
    
    private void NavigateToBookCollection()
    {
        // Vehicles are passed in the order they were selected, as kept in SelectedVehicles.
        var selectedVehicles = new List<CollectionVehicle>();
        foreach (var selectedVehicle in SelectedVehicles)
        {
            selectedVehicles.Add(selectedVehicle.CollectionVehicle);   
        }

        var input = new BookCollectionViewModel.BookCollectionInput{Location = CurrentlyOpenedLocation, Vehicles = selectedVehicles};
        NavigationService?.NavigateToBookCollection(input);
    }
    
    private void OnSelectionChanged(EligibleForCollectionVehicleCellViewModel cellViewModel)
    {
        // With a selection, only the open location's header stays enabled and flagged, e.g.
        // selecting in "A" disables every other location until its last vehicle is deselected.
        if (HasSelections)
        {
            foreach (var group in DisplayedLocationGroups)
            {
                group.Key.HasSelections = group.Key.LocationName == CurrentlyOpenedLocation;
                group.Key.IsEnabled = group.Key.LocationName == CurrentlyOpenedLocation;
            }
        }
        else
        {
            foreach (var group in DisplayedLocationGroups)
            {
                group.Key.IsEnabled = true;
                group.Key.HasSelections = false;
            }
        }
        
        // Reads the cell's IsSelected when this callback runs to add or remove it from
        // SelectedVehicles.
        if (cellViewModel.IsSelected)
        {
            SelectedVehicles.Add(cellViewModel);
        }
        else
        {
            SelectedVehicles.Remove(cellViewModel);    
        }
        
        RaisePropertyChanged(nameof(ShouldDisplayBottomSection));
        RaisePropertyChanged(nameof(NumberOfSelectedVehicles));
    }
    
    private void OnGroupSelected(string locationName)
    {
        CurrentlyOpenedLocation = locationName;
    }
    
    private void ClearSelections()
    {
        // Iterates a snapshot so the loop is unaffected if SelectedVehicles changes while
        // selections are cleared.
        foreach (var item in SelectedVehicles.ToList())
        {
            item.IsSelected = false;
        }
    }
}
