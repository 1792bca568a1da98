/*
 * Drives a list of booked vehicle collections grouped by branch location, where only one location
 * is open at a time. SetupWithCollectionVehicles builds two parallel lists: AllLocationGroups
 * holds every vehicle cell per location, and DisplayedLocationGroups holds the bound header
 * groups, which start empty. Tapping a header calls back into OnGroupSelected, and the
 * CurrentlyOpenedLocation setter copies that location's cells into its displayed group. Selecting
 * a cell or tapping manage booking finds the displayed cells that share its booking reference,
 * logs analytics and asks the navigation service to open the next screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight.Command;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Collections;
using GalaSoft.MvvmLight;
using RenleMex.BuyerApp.Core.Analytics;

namespace RenleMex.BuyerApp.Core.ViewModels.Collections
{
    public class BookedVehiclesViewModel : ViewModelBase, BookedVehicleCellViewModel.IBookedVehicleCellListener
    {
        /// <summary>
        /// Screen, action and parameter names sent to the analytics logger; the manage option names
        /// are joined into the eligible options value.
        /// </summary>
        private const string BookedVehiclesScreenName = "collections:booked";
        private const string ManageCollectionActionName = "manage-collection-popup";
        private const string NumberOfAvailableVehicles = "number-of-vehicles-available";
        private const string BranchParameterName = "collection-branch";
        private const string EligibleOptionsParameterName = "manage-booking-options-eligible";
        private const string VrmsParameterName = "collection-vrms";
        private const string VehicleTypesParameterName = "collection-vehicleTypes";
        private const string ManageOptionEdit = "edit-your-booking";
        private const string ManageOptionCancel = "cancel-collection";
        private const string ManageOptionDetails = "view-booking-details";
        private const string ManageOptionCantMakeIt = "cant-make-it";

        /// <summary>
        /// Counts every booked vehicle across all locations, not just the open one, and logs the
        /// count as a state event for the booked screen.
        /// </summary>
        private void LogViewWillAppear()
        {
            var analyticsData = new Dictionary<string, string>();
            var numberOfCollections = AllLocationGroups
                .SelectMany(group => group)
                .Count();
            analyticsData[NumberOfAvailableVehicles] = $"{numberOfCollections}";
            _analyticsLogger.LogState(BookedVehiclesScreenName, analyticsData);
        }

        /// <summary>
        /// Sends one action event describing the booking about to be managed; input.Vehicles must
        /// already be set, since the list builders and Count read it.
        /// </summary>
        private void LogManageCollectionTapped(ManageCollectionViewModel.ManageCollectionBookingInput input)
        {
            var analyticsData = new Dictionary<string, string>
            {
                [BranchParameterName] = input.BranchLocation,
                [EligibleOptionsParameterName] = CreateEligibleOptions(input.CanCancelBooking),
                [VrmsParameterName] = CreateVrmList(input.Vehicles),
                [VehicleTypesParameterName] = CreateVehicleTypeList(input.Vehicles),
                [NumberOfAvailableVehicles] = $"{input.Vehicles.Count}",
            };
            _analyticsLogger.LogAction(ManageCollectionActionName, analyticsData, false);
        }

        /// <summary>
        /// For example, true gives "edit-your-booking,cancel-collection,view-booking-details" and
        /// false gives "view-booking-details,cant-make-it".
        /// </summary>
        private string CreateEligibleOptions(bool canCancelBooking)
        {
            var options = canCancelBooking ? 
                new[] { ManageOptionEdit, ManageOptionCancel, ManageOptionDetails} : 
                new[] { ManageOptionDetails, ManageOptionCantMakeIt };
            return string.Join(",", options);
        }

        /// <summary>
        /// Joins registration marks with a pipe, so two vehicles give "first|second" and an empty
        /// list gives an empty string.
        /// </summary>
        private string CreateVrmList(List<CollectionVehicle> vehicles)
        {
            var vrms = vehicles.Select(vehicle => vehicle.Vrm);
            return string.Join("|", vrms);
        }

        private string CreateVehicleTypeList(List<CollectionVehicle> vehicles)
        {
            var vehicleTypes = vehicles.Select(vehicle => vehicle.VehicleType);
            return string.Join("|", vehicleTypes);
        }

        /// <summary>
        /// Bound to the view; each group's key is a header view model, and its items are filled
        /// only while that location is open.
        /// </summary>
        public SmartObservableCollection<ObservableGroupCollection<CollectionLocationGroupViewModel, BookedVehicleCellViewModel>> DisplayedLocationGroups { get; } = new SmartObservableCollection<ObservableGroupCollection<CollectionLocationGroupViewModel, BookedVehicleCellViewModel>>();
        /// <summary>
        /// Source of the cells for each location, keyed by location name; the
        /// CurrentlyOpenedLocation setter copies from here into the displayed groups.
        /// </summary>
        private SmartObservableCollection<ObservableGroupCollection<string, BookedVehicleCellViewModel>> AllLocationGroups { get; } = new SmartObservableCollection<ObservableGroupCollection<string, BookedVehicleCellViewModel>>();

        public BookedVehiclesViewModel(IAnalyticsLogger analyticsLogger)
        {
            _analyticsLogger = analyticsLogger;
        }

        public string BookedVehiclesNoContentTitle => AppResources.NoCollectionsTitle;
        public string BookedVehiclesNoContentMessage => AppResources.BookedVehiclesNoContentText;

        public INavigationService NavigationService { get; set; }
        public string NoContentViewMessage => AppResources.BookedVehiclesNoContentText;
        /// <summary>
        /// Computed from AllLocationGroups, so the view only sees a new value when
        /// SetupWithCollectionVehicles raises the change.
        /// </summary>
        public bool ShouldDisplayNoContentView => !AllLocationGroups.Any();

        public BookedVehicleCellViewModel SelectedItem 
        { 
            get
            {
                return _selectedItem;
            }
            // Every assignment, even of the same cell, triggers navigation; assigning null stores
            // it but navigates nowhere.
            set
            { 
                _selectedItem = value;
                OnBookedItemSelected(_selectedItem);
            } 
        }

        private string _currentlyOpenedLocation;
        private IAnalyticsLogger _analyticsLogger;
        private BookedVehicleCellViewModel _selectedItem;

        /// <summary>
        /// Toggles which location group is expanded. A new value collapses and empties every
        /// displayed group, then fills the matching group from AllLocationGroups and expands it.
        /// The current value instead empties and collapses that group and resets the field to null.
        /// For example, with A open, setting B shows B's cells; setting B again closes it, leaving
        /// nothing open.
        /// </summary>
        private string CurrentlyOpenedLocation
        {
            get
            {
                return _currentlyOpenedLocation;
            }
            set
            {
                if (value != _currentlyOpenedLocation)
                {
                    // Only one header is expected to be expanded, so the first expanded one is
                    // taken as the old location's group.
                    if (_currentlyOpenedLocation != null)
                    {
                        var locationGroupForOldLocation = DisplayedLocationGroups.FirstOrDefault(group => group.Key.IsExpanded);
                        if (locationGroupForOldLocation != null)
                        {
                            locationGroupForOldLocation.Key.IsExpanded = false;
                        }
                    }
                }
                 

                if (value != _currentlyOpenedLocation)
                {
                    foreach (var group in DisplayedLocationGroups)
                    {
                        foreach (var vehicle in group.ToList())
                        {
                            group.Remove(vehicle);
                        }
                    }

                    // The displayed group and the source group are both looked up by the same
                    // location name, because Setup created both from the same grouping key.
                    var locationGroup = DisplayedLocationGroups.FirstOrDefault(group => group.Key.LocationName == value);
                    
                    foreach (var vehicle in AllLocationGroups.FirstOrDefault(groupForLocation => groupForLocation.Key == value))
                    {
                        locationGroup.Add(vehicle);
                    }

                    locationGroup.Key.IsExpanded = true;
                    _currentlyOpenedLocation = value;
                }

                else 
                { 
                    var locationGroup = DisplayedLocationGroups.FirstOrDefault(group => group.Key.LocationName == value);
                    foreach (var vehicle in locationGroup?.ToList())
                    {
                        locationGroup.Remove(vehicle);
                    }

                    locationGroup.Key.IsExpanded = false;
                    _currentlyOpenedLocation = null;
                }
            }
        }

        public void ViewDidAppear()
        {
            LogViewWillAppear();
        }

        /// <summary>
        /// Keeps only vehicles with CollectionBooked status, sorts them by location and then
        /// description, and groups them by location so each group yields one header and its cells.
        /// For example, booked vehicles at two branches give two entries in each list, in location
        /// order.
        /// </summary>
        public void SetupWithCollectionVehicles(Api.Data.BuyerApi.Collections collections)
        {
            var groups = collections.Vehicles
                .Where(vehicle => vehicle.CollectionStatus == CollectionStatus.CollectionBooked)
                .OrderBy(vehicle => vehicle.LocationName)
                .ThenBy(vehicle => vehicle.PrimaryDescription)
                .GroupBy(item => item.LocationName)
                .ToList();

            // Both lists are rebuilt together so their keys stay paired; displayed groups are
            // added empty, so every location starts collapsed.
            DisplayedLocationGroups.Clear();
            AllLocationGroups.Clear();
            foreach (var group in groups)
            {
                var vehicleViewModelGroup = new ObservableGroupCollection<string, BookedVehicleCellViewModel>(@group.Key);
                // The header view model gets the vehicle count and OnGroupSelected, which it calls
                // back with its location name when tapped.
                var locationGroup = new ObservableGroupCollection<CollectionLocationGroupViewModel, BookedVehicleCellViewModel>(new CollectionLocationGroupViewModel(_analyticsLogger, group.Key, @group.Count(), BranchParameterName, OnGroupSelected));
                foreach(var vehicle in group)
                {
                    vehicleViewModelGroup.Add(new BookedVehicleCellViewModel(vehicle, this));
                }
                AllLocationGroups.Add(vehicleViewModelGroup);
                DisplayedLocationGroups.Add(locationGroup);
            } 
            // ShouldDisplayNoContentView is computed, so the view only learns of the new group
            // list through this explicit notification.
            RaisePropertyChanged("ShouldDisplayNoContentView");
        }

        /// <summary>
        /// Fills the vehicles and branch on the caller's input before logging, since the analytics
        /// event reads both; BranchLocation is the currently open location.
        /// </summary>
        public void OnManageBookingTapped(ManageCollectionViewModel.ManageCollectionBookingInput input)
        {
            input.Vehicles = GetVehiclesForBookingReference(input.BookingReference);
            input.BranchLocation = CurrentlyOpenedLocation;
            LogManageCollectionTapped(input);
            NavigationService?.NavigateToManageCollections(input);
        }

        private void OnGroupSelected(string locationName)
        {
            CurrentlyOpenedLocation = locationName;
        }

        /// <summary>
        /// Builds the summary input from the tapped cell plus every displayed cell with the same
        /// booking reference, then navigates if a navigation service is set.
        /// </summary>
        private void OnBookedItemSelected(BookedVehicleCellViewModel vehicleViewModel)
        {
            if (vehicleViewModel != null)
            {
                var input = new CollectionSummaryViewModel.CollectionSummaryInput
                {
                    BookingReference = vehicleViewModel.BookingReference,
                    LocationName = CurrentlyOpenedLocation,
                    CancellationDeadline = vehicleViewModel.CancellationDeadline,
                    CollectionDate = vehicleViewModel.BookingDate,
                    CollectionMethodType = vehicleViewModel.CollectionMethodType,
                    BookedVehicles = GetVehicleViewModelsForBookingReference(vehicleViewModel.BookingReference),
                    AnalyticsParameters = CollectionSummaryViewModel.AnalyticsParamsForView(),
                    CollectionAgents = vehicleViewModel.CreateCollectionAgentsList()
                };
                NavigationService?.NavigateToCollectionSummary(input);
            }
        }

        /// <summary>
        /// Searches only DisplayedLocationGroups, which holds cells of the open location alone, so
        /// matches come from that location.
        /// </summary>
        private List<BookCollectionVehicleViewModel> GetVehicleViewModelsForBookingReference(string bookingReference)
        {
            return DisplayedLocationGroups
                .SelectMany(group => group)
                .Where(vehicle => vehicle.BookingReference == bookingReference)
                .Select(vehicle => new BookCollectionVehicleViewModel
                {
                    CollectionVehicleDescription = vehicle.Description,
                    RegistrationNumber = vehicle.RegistrationNumber
                })
                .ToList();
        }

        /// <summary>
        /// Same search as above, but returns the underlying CollectionVehicle records that the
        /// manage booking input and its analytics use.
        /// </summary>
        private List<CollectionVehicle> GetVehiclesForBookingReference(string bookingReference)
        {
            return DisplayedLocationGroups
                .SelectMany(group => group)
                .Where(vehicle => vehicle.BookingReference == bookingReference)
                .Select(viewModel => viewModel.CollectionVehicle)
                .ToList();
        }

        /// <summary>
        /// Set from outside through NavigationService; since that may stay null, every call uses ?.
        /// and skips navigation in that case.
        /// </summary>
        public interface INavigationService
        {
            void NavigateToManageCollections(ManageCollectionViewModel.ManageCollectionBookingInput input);
            void NavigateToCollectionSummary(CollectionSummaryViewModel.CollectionSummaryInput input);
        }
    }
}
