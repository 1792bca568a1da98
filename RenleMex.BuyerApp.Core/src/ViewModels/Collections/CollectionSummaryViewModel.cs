/*
 * Drives a booking summary screen. The constructor copies booking details from a
 * CollectionSummaryInput and clones the booked vehicles. When the input already carries an
 * address, it also formats that address and builds the map actions straight away. Without an
 * address, ViewDidLoad fetches location info by location name through the collections service,
 * moving ViewState from Loading to Content or Error, and RetryLoadingAddressCommand repeats that
 * fetch. _address, _phoneNumber and MapActions are shared by both paths and by the navigation
 * callbacks. Those callbacks pass the coordinates or the phone number to NavigationService and
 * then log an analytics action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Configuration;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.Collections
{
    public class CollectionSummaryViewModel : ViewModelBase
    {
        /// <summary>
        /// Implemented by the view layer. Every call site here uses null-conditional access, so
        /// while NavigationService is unset, navigation requests are silently skipped.
        /// </summary>
        public interface INavigationService
        {
            void NavigateToCollections();
            void OnAddressReady();
            void NavigateToMap(double latitude, double longitude);
            void NavigateToPhone(string phoneNumber);
        }

        /// <summary>
        /// Caller-supplied booking data. Address may be null, and then location details are fetched
        /// by LocationName. BookedVehicles and AnalyticsParameters must be non-null, because the
        /// constructor iterates the first and every log method copies the second.
        /// </summary>
        public class CollectionSummaryInput
        {
            public string BookingReference { get; set; }
            public string LocationName { get; set; }
            public int CancellationDeadline { get; set; }
            public Address Address { get; set; }
            public string CollectionDate { get; set; }
            public CollectionMethodType CollectionMethodType { get; set; }
            public List<BookCollectionVehicleViewModel> BookedVehicles { get; set; }
            public List<SummaryCollectionAgentViewModel> CollectionAgents { get; set; }
            public string Email { get; set; }
            public string PhoneNumber { get; set; }
            public string Message { get; set; }
            public Dictionary<string, string> AnalyticsParameters { get; set; }
        }

        /// <summary>
        /// Kept as CollectionMethodImageType. Its display name comes from GetCollectionMethodName,
        /// which feeds both CollectionMethodText and the analytics collection-method value.
        /// </summary>
        public enum CollectionMethodType
        {
            Driver,
            SingleTransporter,
            MultiTransporter,
            Collection,
            Delivery,
            Drop,
            Transport,
        }

        private const string CollectionSummaryScreenName = "collections:book-a-collection:summary";
        private const string CollectionSummaryCallActionName = "call";
        private const string CollectionSummaryGetDirectionsActionName = "get-directions";

        /// <summary>
        /// Analytics keys added on top of the caller's AnalyticsParameters. The caller's dictionary
        /// must not already contain any of them, because the collection initializers use Add, which
        /// throws on a duplicate key.
        /// </summary>
        private const string NumberOfVehicles = "number-of-vrms";
        private const string CollectionVrmList = "collection-vrms";
        private const string CollectionVehicleTypeList = "collection-vehicle-types";
        private const string CollectionBranchLocation = "collection-location";
        private const string CollectionBookingReference = "booking-ref";
        private const string BranchCollectionMethod = "collection-method";
        private const string JourneyFlag = "journey-flag";

        private ICollectionsService _collectionsService;
        private IAnalyticsLogger _analyticsLogger;
        private CollectionSummaryInput _input;
        private Address _address;
        private string _phoneNumber;
        private string _formattedAddress;
        private string _branchMessage;


        /// <summary>
        /// Returns a new dictionary on each call, so callers that pass it on as AnalyticsParameters
        /// never share one instance.
        /// </summary>
        public static Dictionary<string, string> AnalyticsParamsForView() => new Dictionary<string, string>(){ {JourneyFlag, "view"} };
        private void LogViewDidLoad()
        {
            // Values are pipe-joined in BookedVehicles order. For example, vehicles with
            // registrations A and B give "A|B", and an empty list gives an empty string.
            var vrmList = string.Join("|", BookedVehicles.Select((BookCollectionVehicleViewModel vehicle) => vehicle.RegistrationNumber));
            var vehicleTypeList = string.Join("|", BookedVehicles.Select((BookCollectionVehicleViewModel vehicle) => vehicle.VehicleType));
            // Copies the caller's parameters so the extra keys never end up in
            // _input.AnalyticsParameters, which every log method reuses as its base.
            var analyticsParams = new Dictionary<string, string>(_input.AnalyticsParameters)
            {
                { NumberOfVehicles, BookedVehicles.Count.ToString() },
                { CollectionVrmList, vrmList },
                { CollectionVehicleTypeList, vehicleTypeList },
                { CollectionBranchLocation, Location },
                { CollectionBookingReference, BookingReference },
                { BranchCollectionMethod, CollectionMethod }
            };
            _analyticsLogger.LogState(CollectionSummaryScreenName, analyticsParams);
        }

        /// <summary>
        /// Sends fewer keys than the screen event: only the registrations, vehicle types and
        /// booking reference, with no count, location or method.
        /// </summary>
        private void LogGetDirections()
        {
            var vrmList = string.Join("|", BookedVehicles.Select((BookCollectionVehicleViewModel vehicle) => vehicle.RegistrationNumber));
            var vehicleTypeList = string.Join("|", BookedVehicles.Select((BookCollectionVehicleViewModel vehicle) => vehicle.VehicleType));
            var analyticsParams = new Dictionary<string, string>(_input.AnalyticsParameters)
            {
                { CollectionVrmList, vrmList },
                { CollectionVehicleTypeList, vehicleTypeList },
                { CollectionBookingReference, BookingReference }
            };
            _analyticsLogger.LogAction(CollectionSummaryGetDirectionsActionName, analyticsParams);
        }

        private void LogCallAction()
        {
            var vrmList = string.Join("|", BookedVehicles.Select((BookCollectionVehicleViewModel vehicle) => vehicle.RegistrationNumber));
            var vehicleTypeList = string.Join("|", BookedVehicles.Select((BookCollectionVehicleViewModel vehicle) => vehicle.VehicleType));
            var analyticsParams = new Dictionary<string, string>(_input.AnalyticsParameters)
            {
                { CollectionVrmList, vrmList },
                { CollectionVehicleTypeList, vehicleTypeList },
                { CollectionBookingReference, BookingReference }
            };
            _analyticsLogger.LogAction(CollectionSummaryCallActionName, analyticsParams);
        }

        public ViewState ViewState { get; } = new ViewState();
        /// <summary>
        /// Filled once by CreateVehicleList during construction, with copies rather than the
        /// caller's instances.
        /// </summary>
        public SmartObservableCollection<BookCollectionVehicleViewModel> BookedVehicles { get; } = new SmartObservableCollection<BookCollectionVehicleViewModel>();
        /// <summary>
        /// Filled by AddMapActions whenever an address becomes available, with directions first and
        /// a phone action only when a phone number is known.
        /// </summary>
        public SmartObservableCollection<CollectionSummaryMapActionViewModel> MapActions { get; } = new SmartObservableCollection<CollectionSummaryMapActionViewModel>();
        /// <summary>
        /// The assignment order matters: _phoneNumber must be set before AddMapActions, which reads
        /// it to decide whether to offer a call action.
        /// </summary>
        public CollectionSummaryViewModel(ICollectionsService collectionsService, IAnalyticsLogger analyticsLogger, CollectionSummaryInput input)
        {
            _collectionsService = collectionsService;
            _analyticsLogger = analyticsLogger;
            _input = input;

            CreateVehicleList();

            BookingReference = _input.BookingReference;
            Location = _input.LocationName;
            CancellationDeadlineHours = _input.CancellationDeadline;
            CollectionDate = _input.CollectionDate;
            CollectionMethodImageType = _input.CollectionMethodType;
            _phoneNumber = _input.PhoneNumber;

            // With an address already known, the screen is fully built here and ViewDidLoad only
            // switches to Content. Otherwise FormattedAddress, BranchMessage and MapActions stay
            // empty until FetchLocationInfoAsync succeeds.
            if (_input.Address != null)
            {
                SetupWithAddress(_input.Address);
                BranchMessage = _input.Message;
                AddMapActions();
            }

            BackButtonCommand = new RelayCommand(OnBackButtonTapped);
            // FetchLocationInfoAsync catches ApiException itself, so a failed retry ends in the
            // Error state rather than faulting the command.
            RetryLoadingAddressCommand = new RelayCommand(async () =>
            {
                await FetchLocationInfoAsync();
            });
        }

        public CollectionMethodType CollectionMethodImageType { get; }

        public string CollectionSummaryPageTitle => AppResources.CollectionSummaryPageTitle;
        public string BookingReferenceText => string.Format(AppResources.CollectionSummaryBookingReferenceText, BookingReference);
        public string BookingReference { get; }
        public string Location { get; }

        public string FormattedAddress
        {
            get
            {
                return _formattedAddress;
            }

            private set
            {
                Set(ref _formattedAddress, value);
            }
        }

        public string CollectionDate { get; }
        public string CollectionMethodText => string.Concat(AppResources.CollectionMethodText, ": ", CollectionMethod);

        public string BranchMessageTitle => AppResources.CollectionSummaryWarningTitle;

        public List<SummaryCollectionAgentViewModel> CollectionAgents => _input.CollectionAgents;

        public string BranchMessage
        {
            get
            {
                return _branchMessage;
            }

            private set
            {
                Set(ref _branchMessage, value);
            }
        }

        public string EndMessageTitle => AppResources.CollectionSummaryEndTitle;
        public string StorageFeesLinkPlaceholder => AppResources.StorageFeesMessageLinkText;
        /// <summary>
        /// Rebuilt from the current configuration on every read: an ICID tracking query is
        /// appended, then the whole string is passed through UriEncode.
        /// </summary>
        public string StorageFeesLink
        {
            get
            {
                return AppConfiguration.Current.StorageFeesLink
                    .UriAddQuery("ICID", "bap||buyerapp|collections_storage_fee||summary")
                    .UriEncode();
            }
        }

        public string EndMessageFirstParagraph => AppResources.CollectionSummaryEndFirstParagraph;
        public string EndMessageFirstParagraphPlaceholder => AppResources.CollectionSummaryEndFirstParagraphPlaceholder;

        public string EndMessageSecondParagraph => AppResources.CollectionSummaryEndSecondParagraph;
        public string EndMessageSecondParagraphPlaceholder => AppResources.CollectionSummaryEndSecondParagraphPlaceholder;

        /// <summary>
        /// The cancellation deadline in hours is inserted into the resource's format string, so an
        /// input of 24 shows 24 in that paragraph.
        /// </summary>
        public string EndMessageThirdParagraph => string.Format(AppResources.CollectionSummaryEndThirdParagraph, CancellationDeadlineHours);
        public string EndMessageThirdParagraphPlaceholder => AppResources.CollectionSummaryEndThirdParagraphPlaceholder;


        public string BackButtonTitle => AppResources.BackToCollections;

        public INavigationService NavigationService { get; set; }

        /// <summary>
        /// Both coordinates read as 0 until an address is set, so check LocationReady before
        /// treating them as a real position.
        /// </summary>
        public double Latitude => _address?.Latitude ?? default(double);

        public double Longitude => _address?.Longitude ?? default(double);

        public bool LocationReady => _address != null;

        public RelayCommand BackButtonCommand { get; }

        public RelayCommand RetryLoadingAddressCommand { get; }

        private int CancellationDeadlineHours { get; }

        private string CollectionMethod => this.CollectionMethodImageType.GetCollectionMethodName();

        /// <summary>
        /// async void, so the caller cannot await it. The screen event is logged after the fetch
        /// settles, which means it is sent even when the lookup ends in the Error state.
        /// </summary>
        public async void ViewDidLoad()
        {
            if (_input.Address == null)
            {
                await FetchLocationInfoAsync();
            }
            else
            {
                this.ViewState.CurrentState = ViewState.State.Content;
            }

            LogViewDidLoad();
        }

        /// <summary>
        /// Only ApiException is mapped to the Error state. Any other exception propagates and
        /// leaves ViewState at Loading.
        /// </summary>
        public virtual async Task FetchLocationInfoAsync()
        {
            ViewState.CurrentState = ViewState.State.Loading;
            try
            {
                var locationInfo = await _collectionsService.FetchLocationInfoAsync(Location);
                SetupWithAddress(locationInfo.Address);
                BranchMessage = locationInfo.Message;
                // The fetched phone number replaces the one from the input before AddMapActions
                // runs, so the call action reflects the server's value.
                _phoneNumber = locationInfo.PhoneNumber;
                AddMapActions();

                // Content is set only after the address, message and actions are in place, so the
                // view never shows a half-filled summary.
                this.ViewState.CurrentState = ViewState.State.Content;
            }
            catch (ApiException)
            {
                this.ViewState.CurrentState = ViewState.State.Error;
            }
        }

        /// <summary>
        /// Copies only the description, registration number and vehicle type from each input
        /// vehicle into a new view model.
        /// </summary>
        private void CreateVehicleList()
        {
            foreach (BookCollectionVehicleViewModel bookedVehicle in _input.BookedVehicles)
            {
                this.BookedVehicles.Add(new BookCollectionVehicleViewModel
                {
                    CollectionVehicleDescription = bookedVehicle.CollectionVehicleDescription,
                    RegistrationNumber = bookedVehicle.RegistrationNumber,
                    VehicleType = bookedVehicle.VehicleType
                });
            }
        }
        private void SetupWithAddress(Address address)
        {
            _address = address;
            string[] addressParameters = new string[] {
                address.AddressLine1,
                address.AddressLine2,
                address.TownCity,
                address.CountyState,
                address.PostCode
            };
            FormattedAddress = string.Join(", ", addressParameters.ToList().Where((address) => !string.IsNullOrEmpty(address)));

            // During construction NavigationService cannot have been assigned yet, so this
            // notification reaches the view only when the address arrives later from
            // FetchLocationInfoAsync.
            this.NavigationService?.OnAddressReady();
        }

        private void OnBackButtonTapped()
        {
            this.NavigationService?.NavigateToCollections();
        }

        private void AddMapActions()
        {
            // Directions are always offered, but they rely on Latitude and Longitude read at tap
            // time.
            MapActions.Add(CollectionSummaryMapActionViewModel.Directions(NavigateToMaps));
            if (!string.IsNullOrEmpty(_phoneNumber))
            {
                MapActions.Add(CollectionSummaryMapActionViewModel.PhoneCall(_phoneNumber, NavigateToPhone));
            }
        }

        /// <summary>
        /// Navigation is attempted before logging, and the event is logged even when
        /// NavigationService is null.
        /// </summary>
        private void NavigateToMaps()
        {
            this.NavigationService?.NavigateToMap(Latitude, Longitude);
            LogGetDirections();
        }

        private void NavigateToPhone()
        {
            this.NavigationService?.NavigateToPhone(_phoneNumber);
            LogCallAction();
        }
    }
}
