/*
 * A view model drives a three-step flow (collection method, details, confirmation) that books a
 * new vehicle collection or edits an existing one, then hands off to a summary page. The
 * constructor builds the commands, steps, vehicle rows, method tiles and one empty collector row.
 * ViewDidLoad fetches the branch's location info and, when editing, finds the booking by reference
 * and prepopulates the form. The timeslot picker's result arrives through
 * UpdateWithTimeslotResult, which starts a one-second countdown to the reservation's expiry.
 * Confirming calls the collections service to book or edit, and analytics are logged at each step
 * from a shared set of default parameters.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Web;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Api.Requests.BuyerApi;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Configuration;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.Threading;
using RenleMex.BuyerApp.Core.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Vm = RenleMex.BuyerApp.Core.ViewModels.RalteMex;

namespace RenleMex.BuyerApp.Core.ViewModels.Collections
{
    public class BookCollectionViewModel : ViewModelBase, DriverViewModel.IDriverCellListener, Helpers.ISafeDisposable
    {
        /// <summary>
        /// Screen names passed to LogState when a step is shown.
        /// </summary>
        private const string CollectionMethodScreenName = "collections:book-a-collection:collection";
        private const string CollectionDetailsScreenName = "collections:book-a-collection:details";
        private const string CollectionConfirmationScreenName = "collections:book-a-collection:confirmation";

        /// <summary>
        /// Action names passed to LogAction for user events and outcomes.
        /// </summary>
        private const string SuccessfullBookingActionName = "book-collection-success";
        private const string CollectionMethodHelpActionName = "collection-method-tooltip";
        private const string ChooseTimeslotActionName = "choose-timeslot";
        private const string ConfirmChangesAction = "confirm-changes";

        /// <summary>
        /// Parameter keys shared by the analytics dictionaries built below.
        /// </summary>
        private const string NumberOfVehicles = "number-of-vrms";
        private const string CollectionVrmList = "collection-vrms";
        private const string CollectionVehicleTypeList = "collection-vehicle-types";
        private const string CollectionBranchLocation = "collection-location";
        private const string NumberOfDrivers = "number-of-drivers";
        private const string HasNote = "note-flag";
        private const string BookingReference = "booking-ref";
        private const string CollectionMethod = "collection-method";

        private const string TimeslotExpiredActionName = "timeout";

        private const string ErrorReason = "error-reason";

        /// <summary>
        /// Journey keys describe the booking mode ("edit" or "new") and the current step's name and
        /// index.
        /// </summary>
        private const string JourneyFlag = "journey-flag";
        private const string JourneyStepName = "journey-step-name";
        private const string JourneyStepNumber = "journey-step-number";
        private const string EditedFields = "journey-edited-fields";

        private const string ErrorActionName = "error";
        /// <summary>
        /// Campaign id sent as the CID query value of ErrorViewDetailsLink.
        /// </summary>
        private const string CancelUnavailableLinkCampaignId = "bap|obrovio|buyer-app|technical|edit-collection-service-unavailable|collections|locations";

        /// <summary>
        /// Fallback for the summary's cancellation deadline when the location info carries no
        /// CancellationDeadlineInHours.
        /// </summary>
        private const int DefaultCancellationHours = 24;

        private readonly ICollectionsService _collectionsService;
        private readonly BookCollectionInput _input;
        private readonly IDispatcher _dispatcher;
        private readonly IAppConfiguration _appConfiguration;

        /// <summary>
        /// Set only by FetchLocationInfoAsync in edit mode, once the booking is found, and null
        /// until then. Every member that reads this field or _initialCollectionAgents does so only
        /// when _input.IsEditing is true.
        /// </summary>
        private BookingInformation _initialBookingInformation;
        private List<CollectionAgent> _initialCollectionAgents;

        private IAnalyticsLogger _analyticsLogger;
        /// <summary>
        /// Switched by FetchLocationInfoAsync between Loading, Content and Error.
        /// </summary>
        public ViewState ViewState { get; } = new ViewState();
        /// <summary>
        /// CurrentIndex 0, 1 and 2 map to the method, details and confirmation pages. Back
        /// navigation and the step fields in analytics read it.
        /// </summary>
        public Vm.MultiStepProcessViewModel MultiStepProcessViewModel { get; set; } = new Vm.MultiStepProcessViewModel();

        /// <summary>
        /// One row per input vehicle, filled once in the constructor. Its count is the number of
        /// slots requested from the timeslot picker.
        /// </summary>
        public SmartObservableCollection<BookCollectionVehicleViewModel> VehiclesToBeBooked { get; } = new SmartObservableCollection<BookCollectionVehicleViewModel>();

        /// <summary>
        /// Collector rows. The constructor adds one, OnRemoveTapped clears the last row instead of
        /// removing it, and RemoveEmptyDriversAndTrimEmails stops at one row, so the list is never
        /// empty. PrepopulateCollectionData relies on this when it writes to Drivers[0].
        /// </summary>
        public SmartObservableCollection<DriverViewModel> Drivers { get; } = new SmartObservableCollection<DriverViewModel>();

        /// <summary>
        /// Starts at the placeholder and is reset to it when a held timeslot expires.
        /// </summary>
        private string _timeslotText = AppResources.DateAndTimePlaceholderText;

        /// <summary>
        /// Null until the picker returns a result. After expiry it is null again whenever a
        /// navigation service is attached. IsTimeslotValid and the timer read it.
        /// </summary>
        private TimeslotPickerViewModel.TimeslotResult _timeslotResult;
        private bool _shouldDisplayConfirmationBanner;
        /// <summary>
        /// Copied from the timeslot result only to format TimeslotText.
        /// </summary>
        private DateTime _collectionStartDate;
        private DateTime _collectionEndDate;

        private bool _didSuccessfullyBookCollection;
        private bool _bookCollectionRequestInProgress;
        private bool _collectionNotEditable;
        private bool _shouldDisplayBookingRequestErrorDisclaimer;
        private string _collectionMethodPageCollectionMethodText;
        private string _confirmBookingButtonTitle;
        private bool _storageFeeChecked;
        private bool _bookingRefChecked;
        /// <summary>
        /// Created on the first timeslot result and ticks every second from then on, on a timer
        /// thread.
        /// </summary>
        private System.Timers.Timer _timeslotReservationTimer;
        /// <summary>
        /// The formatted countdown. It stays null until the first timer tick, which keeps the timer
        /// disclaimer hidden.
        /// </summary>
        private string _timeslotExpirationTime;

        /// <summary>
        /// Only local state is prepared here. Location info and any existing booking arrive later
        /// through ViewDidLoad, so members that read LocationInfo must not run before that fetch
        /// succeeds.
        /// </summary>
        public BookCollectionViewModel(BookCollectionInput input,
            ICollectionsService collectionsService,
            IDispatcher dispatcher,
            IAppConfiguration appConfiguration,
            IAnalyticsLogger analyticsLogger)
        {
            _input = input;
            _collectionsService = collectionsService;
            _appConfiguration = appConfiguration;
            _analyticsLogger = analyticsLogger;

            RetryLoadingLocationInfo = new RelayCommand(async () => await OnErrorActionButtonPressed());
            BackCommand = new RelayCommand(OnBackPressed);
            BackToCollectionsCommand = new RelayCommand(Dismiss);
            CollectionMethodTileTappedCommand = new RelayCommand<CollectionMethodTileViewModel>(OnTileTapped);
            CollectionMethodHelpCommand = new RelayCommand(OpenCollectionMethodHelp);
            CollectionMethodPageContinueCommand = new RelayCommand(NavigateToDetailsPage);
            // The details page's Continue button is gated by CanNavigateToConfirmationPage. Every
            // input of that rule must call RaiseCanExecuteChanged when it changes, which the
            // collector callbacks and the timeslot handlers do.
            CollectionDetailsPageContinueCommand = new RelayCommand(NavigateToConfirmationPage, () => CanNavigateToConfirmationPage);
            // The confirmation button is gated by both checkboxes, a valid timeslot and no request
            // in flight.
            CollectionConfirmationPageContinueCommand = new RelayCommand(ConfirmCollection, CanNavigateToSummaryPage);

            EditCollectionDateAndTimeCommand = new RelayCommand(EditCollectionDateAndTime);
            EditCollectionCollectorsCommand = new RelayCommand(EditCollectionCollectors);
            SetTimeslotCommand = new RelayCommand(OpenTimeslotPicker);
            AddDriverCommand = new RelayCommand(AddDriver);

            // BookCollection and EditCollection swap this title while a request runs and restore
            // it in their finally blocks.
            ConfirmBookingButtonTitle = _input.IsEditing ? AppResources.ConfirmChangesButtonTitle : AppResources.ConfirmBookingButtonTitle;

            SetBookCollectionSteps();
            CreateVehiclesList();

            // Each tile gets SelectCollectionMethod as its selection callback, so tapping one
            // deselects the others.
            var tiles = new SmartObservableCollection<CollectionMethodTileViewModel>
            {
                CollectionMethodTileViewModel.SingleTransporter(CollectionSummaryViewModel.CollectionMethodType.SingleTransporter, SelectCollectionMethod),
                CollectionMethodTileViewModel.MultiTransporter(CollectionSummaryViewModel.CollectionMethodType.MultiTransporter, SelectCollectionMethod),
                CollectionMethodTileViewModel.Driver(CollectionSummaryViewModel.CollectionMethodType.Driver, SelectCollectionMethod),
            };

            CollectionMethodTiles = tiles;
            // A first, empty collector row gives the details page something to fill and gives
            // PrepopulateCollectionData a row to write into.
            Drivers.Add(new DriverViewModel(this));
            _dispatcher = dispatcher;

            if (_input.IsEditing)
            {
                // Log initial state as the user is already passed the first step
                LogCollectionDetailsViewWillAppear();
            }
            else
            {
                // A new booking starts at step 0, so the method screen is logged first.
                LogCollectionMethodViewWillAppear();
            }
        }

        /// <summary>
        /// Logs the method screen with the default parameters. The method name comes from the
        /// original booking when editing (once it is loaded) or from the selected tile in a new
        /// booking. It is left out when neither is available, for example at construction time.
        /// </summary>
        private void LogCollectionMethodViewWillAppear()
        {
            var parameters = CreateDefaultParameters();
            parameters[NumberOfVehicles] = $"{_input.Vehicles.Count}";
            // If editing, setting collection method value only on DetailsPage
            if (_input.IsEditing && _initialBookingInformation != null)
            {
                parameters[CollectionMethod] = _initialBookingInformation.CollectionType.GetCollectionMethodName();
            }
            else if (!_input.IsEditing && CurrentlySelectedCollectionMethod != null)
            {
                parameters[CollectionMethod] = CurrentlySelectedCollectionMethod.CollectionMethodType.GetCollectionMethodName();
            }

            _analyticsLogger.LogState(CollectionMethodScreenName, parameters);
        }

        private void LogCollectionDetailsViewWillAppear()
        {
            var parameters = CreateDefaultParameters();
            parameters[NumberOfVehicles] = $"{_input.Vehicles.Count}";

            _analyticsLogger.LogState(CollectionDetailsScreenName, parameters);
        }

        /// <summary>
        /// The confirmation screen log adds location, collector count and whether any collector has
        /// notes. When editing, the method is the booking's raw collection type. Otherwise the
        /// selected tile's enum name is used, so in a new booking a tile must be selected before
        /// this runs.
        /// </summary>
        private void LogCollectionConfirmationViewWillAppear()
        {
            var parameters = CreateDefaultParameters();
            parameters[NumberOfVehicles] = $"{_input.Vehicles.Count}";
            parameters[CollectionBranchLocation] = _input.Location;
            parameters[NumberOfDrivers] = $"{Drivers.Count}";
            parameters[HasNote] = $"{Drivers.Any(driver => !string.IsNullOrEmpty(driver.Notes))}";

            if (_input.IsEditing)
            {
                parameters[BookingReference] = _input.BookingReference;
                parameters[CollectionMethod] = _initialBookingInformation.CollectionTypeRaw;
            }
            else
            {
                parameters[CollectionMethod] = CurrentlySelectedCollectionMethod.CollectionMethodType.ToString();
            }

            _analyticsLogger.LogState(CollectionConfirmationScreenName, parameters);
        }

        /// <summary>
        /// Registration numbers and vehicle types are pipe-joined; two vehicles give "R1|R2". The
        /// method is logged by tile title, and the action name depends on the booking mode.
        /// </summary>
        private void LogSuccessfulBooking(string bookingReference)
        {
            var vehicleList = string.Join("|", VehiclesToBeBooked.Select(vehicle => vehicle.RegistrationNumber));
            var vehicleTypeList = string.Join("|", VehiclesToBeBooked.Select(vehicle => vehicle.VehicleType));

            var actionParameters = new Dictionary<string, string>
            {
                {NumberOfVehicles, VehiclesToBeBooked.Count.ToString()},
                {CollectionVrmList, vehicleList},
                {CollectionVehicleTypeList, vehicleTypeList},
                {CollectionBranchLocation, CollectionLocation},
                {NumberOfDrivers, Drivers.Count.ToString()},
                {HasNote, $"{Drivers.Any(driver => !string.IsNullOrEmpty(driver.Notes))}"},
                {BookingReference, bookingReference},
                {CollectionMethod, CurrentlySelectedCollectionMethod.Title}
            };

            if (_input.IsEditing)
            {
                _analyticsLogger.LogAction(ConfirmChangesAction, actionParameters);
            }
            else
            {
                _analyticsLogger.LogAction(SuccessfullBookingActionName, actionParameters);
            }

        }

        /// <summary>
        /// Unlike most logs, this one skips the default parameters. It sends only the mode, a
        /// reason naming the failed request, and the booking reference in edit mode.
        /// </summary>
        private void LogBookingError()
        {
            var parameters = new Dictionary<string, string>
            {
                {JourneyFlag, _input.IsEditing ? "edit" : "new"},
                {ErrorReason, _input.IsEditing ? "Edit Request" : "Booking Request"}
            };

            if (_input.IsEditing)
            {
                parameters[BookingReference] = _input.BookingReference;
            }

            _analyticsLogger.LogAction(ErrorActionName, parameters);
        }


        /// <summary>
        /// Logs the vehicle list when the method help is opened, without journey or step fields.
        /// </summary>
        private void LogCollectionMethodHelpOpened()
        {
            var vehicleList = string.Join("|", VehiclesToBeBooked.Select(vehicle => vehicle.RegistrationNumber));
            var vehicleTypeList = string.Join("|", VehiclesToBeBooked.Select(vehicle => vehicle.VehicleType));

            var parameters = new Dictionary<string, string>
            {
                {NumberOfVehicles, VehiclesToBeBooked.Count.ToString()},
                {CollectionVrmList, vehicleList},
                {CollectionVehicleTypeList, vehicleTypeList}
            };

            _analyticsLogger.LogAction(CollectionMethodHelpActionName, parameters);
        }

        private void LogChooseTimeslot()
        {
            _analyticsLogger.LogAction(ChooseTimeslotActionName, CreateDefaultParameters());
        }

        /// <summary>
        /// Logged from the timer thread when the held timeslot expires and a navigation service is
        /// attached.
        /// </summary>
        private void LogTimeslotExpired()
        {
            var parameters = CreateDefaultParameters();
            parameters[NumberOfVehicles] = VehiclesToBeBooked.Count.ToString();
            _analyticsLogger.LogAction(TimeslotExpiredActionName, parameters);
        }

        /// <summary>
        /// Sends only the error reason. FetchLocationInfoAsync uses it to name the request that
        /// failed.
        /// </summary>
        private void LogError(string reason)
        {
            var parameters = new Dictionary<string, string>{
                {ErrorReason, reason}
            };

            _analyticsLogger.LogAction(ErrorActionName, parameters);
        }

        /// <summary>
        /// Returns a new dictionary on each call so callers can add or overwrite keys. The step
        /// name and number are read from CurrentIndex at call time, so callers that move to a step
        /// set the index first. At index 1 this gives "Collection Details" and "1".
        /// </summary>
        private Dictionary<string, string> CreateDefaultParameters()
        {
            var vehicleList = string.Join("|", VehiclesToBeBooked.Select(vehicle => vehicle.RegistrationNumber));
            var vehicleTypeList = string.Join("|", VehiclesToBeBooked.Select(vehicle => vehicle.VehicleType));

            var parameters = new Dictionary<string, string>
            {
                {CollectionVrmList, vehicleList},
                {CollectionVehicleTypeList, vehicleTypeList},
                {NumberOfVehicles, $"{_input.Vehicles.Count}" },
                {JourneyFlag, _input.IsEditing ? "edit" : "new"},
                {JourneyStepName, GetCurrentStepName()},
                {JourneyStepNumber, $"{MultiStepProcessViewModel.CurrentIndex}"}
            };

            return parameters;
        }

        /// <summary>
        /// Maps the step index to the analytics step name. Any index outside 0 to 2 gives an empty
        /// string.
        /// </summary>
        private string GetCurrentStepName()
        {
            switch (MultiStepProcessViewModel.CurrentIndex)
            {
                case 0:
                    return "Collection Method";
                case 1:
                    return "Collection Details";
                case 2:
                    return "Collection Confirmation";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Used only in edit mode. It compares the collectors now on screen with the booking's
        /// original agents and returns a comma-joined list of edited-field keys. For example, a
        /// changed timeslot plus a note added to an existing collector gives
        /// "date-and-time|edited,notes|added".
        /// </summary>
        private string ComputeEditedFields()
        {
            // Initial agents are keyed by Name. Agents sharing a name are compared through the first
            // of them.
            var referenceData = _initialCollectionAgents.GroupBy(it => it.Name).ToDictionary(g => g.Key, g => g.First());
            // Prepopulated rows are keyed by their InitialName, so renaming a row keeps its key.
            // Rows added during this edit get "newdriver" plus their index, which never matches an
            // original name.
            var currentData = Drivers.GroupBy(it => it.InitialName ?? $"newdriver{Drivers.IndexOf(it)}").ToDictionary(g => g.Key, g => g.First());

            // A key only in the current rows means a collector was added. A key only in the
            // original data means a collector row was removed, for example by OnRemoveTapped or by
            // the empty-row cleanup.
            var restaff = currentData.Keys.Except(referenceData.Keys).Any();
            var removeStaff = referenceData.Keys.Except(currentData.Keys).Any();

            var hasEditedStaffName = false;
            var hasEditedStaffNote = false;
            var hasEditedStaffNoteToData = false;
            var hasEditedStaffNoteFromData = false;
            var hasEditedStaffEmail = false;
            var hasEditedStaffEmailToData = false;
            var hasEditedStaffEmailFromData = false;

            // Each original agent is checked against its matching row. A missing row counts as its
            // notes and email being removed.
            foreach (var key in referenceData.Keys)
            {
                var curIn = currentData.ContainsKey(key);
                // A name change is detected only for rows still present. Clearing the single
                // remaining row also sets this flag, because its key survives while its name
                // becomes empty.
                hasEditedStaffName |= curIn && currentData[key].Name != referenceData[key].Name;
                // "Removed" means the agent had notes and the row is now gone or its notes are
                // empty.
                hasEditedStaffNote |= !string.IsNullOrEmpty(referenceData[key].Notes) && (!curIn || string.IsNullOrEmpty(currentData[key].Notes));
                // "Edited" means there were notes before and after, and they differ.
                hasEditedStaffNoteToData |= !string.IsNullOrEmpty(referenceData[key].Notes) && curIn && referenceData[key].Notes != currentData[key].Notes && !string.IsNullOrEmpty(currentData[key].Notes);
                // "Added" means the agent had no notes and the row now has some.
                hasEditedStaffNoteFromData |= string.IsNullOrEmpty(referenceData[key].Notes) && curIn && !string.IsNullOrEmpty(currentData[key].Notes);
                hasEditedStaffEmail |= !string.IsNullOrEmpty(referenceData[key].Email) && (!curIn || string.IsNullOrEmpty(currentData[key].Email));
                hasEditedStaffEmailToData |= !string.IsNullOrEmpty(referenceData[key].Email) && curIn && referenceData[key].Email != currentData[key].Email && !string.IsNullOrEmpty(currentData[key].Email);
                hasEditedStaffEmailFromData |= string.IsNullOrEmpty(referenceData[key].Email) && curIn && !string.IsNullOrEmpty(currentData[key].Email);
            }

            // Rows added during the edit can only add data. Any notes or email on them count as
            // "added".
            var editedNewStaff = currentData.Keys.Except(referenceData.Keys);
            hasEditedStaffNoteFromData |= editedNewStaff.Any(key => !string.IsNullOrEmpty(currentData[key].Notes));
            hasEditedStaffEmailFromData |= editedNewStaff.Any(key => !string.IsNullOrEmpty(currentData[key].Email));

            // The labels pair with the values below by position through Zip, so both arrays must
            // keep the same order and length.
            var keys = new[]
            {
                "date-and-time|edited",
                "collector-or-company|added",
                "collector-or-company|edited",
                "collector-or-company|removed",
                "email-address|added",
                "email-address|edited",
                "email-address|removed",
                "notes|added",
                "notes|edited",
                "notes|removed"
            };

            // The added, edited and removed flags for email and notes map, in that order, to the
            // FromData, ToData and plain flags.
            var values = new[]
            {
                TimeslotUpdated,
                restaff,
                hasEditedStaffName,
                removeStaff,
                hasEditedStaffEmailFromData,
                hasEditedStaffEmailToData,
                hasEditedStaffEmail,
                hasEditedStaffNoteFromData,
                hasEditedStaffNoteToData,
                hasEditedStaffNote
            };

            // Only labels whose flag is true are kept, joined with commas. No edits gives an empty
            // string.
            var editedFields = keys
                .Zip(values, (v1, v2) => new { ShouldBeLogged = v2, Value = v1 })
                .Where(entry => entry.ShouldBeLogged)
                .Select(entry => entry.Value)
                .JoinString(",");

            return editedFields;
        }

        /// <summary>
        /// The summary is logged as step "3". Edited fields are computed only in edit mode, because
        /// that computation needs the original agents.
        /// </summary>
        private Dictionary<string, string> CreateAnalyticsParametersForSummary()
        {
            var parameters = new Dictionary<string, string>
            {
                {JourneyFlag, _input.IsEditing ? "edit" : "new"},
                {JourneyStepName, "Collection summary"},
                {JourneyStepNumber, "3"}
            };

            if (_input.IsEditing)
            {
                parameters[EditedFields] = ComputeEditedFields();
            }

            return parameters;
        }

        /// <summary>
        /// These titles and header texts switch on the booking mode only.
        /// </summary>
        public string Title => _input.IsEditing ? AppResources.EditCollectionTitle : AppResources.BookCollectionTitle;
        public string ConfirmationHeaderTitle => _input.IsEditing ? AppResources.UpdatedCollectionSummaryTitle : AppResources.CollectionSummaryHeaderTitle;
        public string ConfirmationHeaderMessage => _input.IsEditing ? AppResources.UpdatedCollectionSummaryMessage : AppResources.CollectionSummaryHeaderText;

        public string CancelButtonTitle => AppResources.Cancel;
        public string ContinueButtonTitle => AppResources.Continue;

        public string CollectionLocationText => AppResources.CollectionLocationText;

        public string CollectionMethodText => AppResources.CollectionMethodText;

        public string BookingRequestErrorTitle => AppResources.GenericErrorTitle;

        public string BookingRequestErrorText => AppResources.GenericErrorText;

        public string StorageFeesTextMessage => AppResources.StorageFeesTextMessage;

        public string StorageFeesMessageLinkText => AppResources.StorageFeesMessageLinkText;

        /// <summary>
        /// Both links append an ICID query that ends with the given screen name, such as
        /// "confirmation" or "timeslot", and then encode the URL.
        /// </summary>
        public string StorageFeesLinkForConfirmation => GetStorageFeesLinkWithScreenName("confirmation");

        public string StorageFeesLinkForDetails => GetStorageFeesLinkWithScreenName("timeslot");

        public string CollectionMethodPageCollectionMethodText
        {
            get => _collectionMethodPageCollectionMethodText;
            set => Set(ref _collectionMethodPageCollectionMethodText, value);
        }

        /// <summary>
        /// Computed on each read from the booking mode and the selected tile.
        /// </summary>
        public string DetailsPageCollectionMethodText => FormatDetailsPageCollectionMethodText();

        public string DateAndTimeText => AppResources.MandatoryDateAndTimeText;

        public string ConfirmBookingButtonTitle
        {
            get => _confirmBookingButtonTitle;
            set => Set(ref _confirmBookingButtonTitle, value);
        }

        public string BackToCollectionsButtonTitle => AppResources.BackToCollections;

        public string MandatorySymbolPlaceholder => AppResources.MandatorySymbolPlaceholder;

        public INavigationService NavigationService { get; set; }

        public string CollectionLocation => _input.Location;

        public string BookCollectionImportantNoticeTitle => AppResources.CollectionSummaryWarningTitle;
        public string BookCollectionImportantNoticeMessage => AppResources.BookCollectionImportantNoticeMessage;

        /// <summary>
        /// True when more than one row has a name. For example, three rows with two names gives
        /// true.
        /// </summary>
        public bool ShouldDisplayAdditionalDrivers => Drivers.Where(driver => !string.IsNullOrEmpty(driver.Name)).Count() > 1;

        public string ErrorViewTitle => CollectionNotEditable ? AppResources.EditCollectionOutsideIntervalErrorTitle : AppResources.ErrorViewTitle;

        /// <summary>
        /// The deadline hours are read from LocationInfo. In the not-editable case it is already
        /// loaded, because the fetch sets it before it can set CollectionNotEditable.
        /// </summary>
        public string ErrorViewDetails => CollectionNotEditable
            ? string.Format(AppResources.EditCollectionOutsideIntervalErrorDetails, LocationInfo.CancellationDeadlineInHours)
            : AppResources.ErrorViewDetails;

        public string ErrorViewButtonTitle => CollectionNotEditable ? AppResources.Back : AppResources.TryAgain;

        public string ErrorViewDetailsLinkPlaceholder => CollectionNotEditable ? AppResources.EditCollectionOutsideIntervalErrorDetailsLinkPlaceholder : null;

        /// <summary>
        /// The auction base URL plus "/locations", with the campaign id as CID, then encoded.
        /// </summary>
        public string ErrorViewDetailsLink =>
            (_appConfiguration.AuctionViewBaseUrl + "/locations").UriAddQuery("CID", CancelUnavailableLinkCampaignId).UriEncode();

        /// <summary>
        /// The error view's title, details and button text all depend on this flag, so the setter
        /// raises a change for each of them.
        /// </summary>
        public bool CollectionNotEditable
        {
            get => _collectionNotEditable;
            private set
            {
                Set(ref _collectionNotEditable, value);
                RaisePropertyChanged(nameof(ErrorViewTitle));
                RaisePropertyChanged(nameof(ErrorViewDetails));
                RaisePropertyChanged(nameof(ErrorViewButtonTitle));
            }
        }

        public string TimeslotText
        {
            get => _timeslotText;
            private set => Set(ref _timeslotText, value);
        }

        /// <summary>
        /// Set to true by UpdateWithTimeslotResult and never reset in this class. It feeds
        /// IsTimeslotValid, HasMadeChangesToInitialState and the "date-and-time|edited" field.
        /// </summary>
        public bool TimeslotUpdated { get; private set; }

        public bool ShouldHighlightTimeslotOnConfirmation => _input.IsEditing && TimeslotUpdated;

        public bool DidSuccessfullyBookCollection
        {
            get => _didSuccessfullyBookCollection;
            private set => Set(ref _didSuccessfullyBookCollection, value);
        }

        public SmartObservableCollection<CollectionMethodTileViewModel> CollectionMethodTiles { get; }

        public string CollectionMethodEditUnavailableText => AppResources.EditCollectionMethodUnavailableDisclaimer;

        public bool ShouldDisplayCollectionMethodEditUnavailable => _input.IsEditing;

        public bool ShouldDisplayConfirmationBanner
        {
            get => _shouldDisplayConfirmationBanner;
            private set => Set(ref _shouldDisplayConfirmationBanner, value);
        }

        public bool ShouldDisplayBookingRequestErrorDisclaimer
        {
            get => _shouldDisplayBookingRequestErrorDisclaimer;
            set => Set(ref _shouldDisplayBookingRequestErrorDisclaimer, value);
        }

        public string StorageFeeCheckboxMessage => AppResources.CollectionConfirmationStorageFeeMessage;

        public string StorageFeeCheckboxBoldPlaceholder => AppResources.CollectionSummaryEndFirstParagraphPlaceholder;

        public string BookingRefCheckboxMessage => AppResources.CollectionConfirmationBookingRefMessage;

        /// <summary>
        /// The checkbox setters re-evaluate the confirmation command, because
        /// CanNavigateToSummaryPage reads both boxes.
        /// </summary>
        public bool StorageFeesChecked
        {
            get => _storageFeeChecked;
            set
            {
                Set(ref _storageFeeChecked, value);
                CollectionConfirmationPageContinueCommand.RaiseCanExecuteChanged();
            }
        }

        public bool BookingRefChecked
        {
            get => _bookingRefChecked;
            set
            {
                Set(ref _bookingRefChecked, value);
                CollectionConfirmationPageContinueCommand.RaiseCanExecuteChanged();
            }
        }

        public RelayCommand RetryLoadingLocationInfo { get; }

        public RelayCommand BackCommand { get; }
        public RelayCommand BackToCollectionsCommand { get; }
        public RelayCommand CollectionMethodPageContinueCommand { get; }
        public RelayCommand CollectionDetailsPageContinueCommand { get; }
        public RelayCommand<CollectionMethodTileViewModel> CollectionMethodTileTappedCommand { get; }
        public RelayCommand CollectionMethodHelpCommand { get; }
        public RelayCommand AddDriverCommand { get; }
        public RelayCommand SetTimeslotCommand { get; }
        public RelayCommand CollectionConfirmationPageContinueCommand { get; }
        public RelayCommand EditCollectionDateAndTimeCommand { get; }
        public RelayCommand EditCollectionCollectorsCommand { get; }

        /// <summary>
        /// The first tile marked selected, or null when none is selected.
        /// </summary>
        private CollectionMethodTileViewModel CurrentlySelectedCollectionMethod => CollectionMethodTiles.FirstOrDefault(method => method.IsSelected);
        /// <summary>
        /// Null until FetchLocationInfoAsync succeeds. OpenTimeslotPicker, NavigateToSummaryPage
        /// and ErrorViewDetails read it.
        /// </summary>
        private LocationInfo LocationInfo { get; set; }

        /// <summary>
        /// Continuing from details needs all of these: at least one named collector, a valid
        /// timeslot, no row that has notes or an email but no name, no row flagged for an invalid
        /// email, and, when editing, some change from the original. For example, a single row with
        /// only an email filled in blocks Continue.
        /// </summary>
        private bool CanNavigateToConfirmationPage =>
            Drivers.Where(driver => !string.IsNullOrEmpty(driver.Name)).Any()
            && IsTimeslotValid()
            && !Drivers.Where(driver => (!string.IsNullOrEmpty(driver.Notes) || !string.IsNullOrEmpty(driver.Email)) && string.IsNullOrEmpty(driver.Name)).Any()
            && !Drivers.Where(driver => driver.ShouldDisplayInvalidEmailAddressMessage).Any()
            && HasMadeChangesToInitialState();

        /// <summary>
        /// A plain field with no property-changed event. The setter only re-evaluates the
        /// confirmation command, which disables the button while a request is in flight.
        /// </summary>
        private bool BookCollectionRequestInProgress
        {
            get => _bookCollectionRequestInProgress;
            set
            {
                _bookCollectionRequestInProgress = value;
                CollectionConfirmationPageContinueCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// After a successful booking, Back leaves the flow. Otherwise it moves back one step: from
        /// step 0 it opens the exit modal, and from steps 1 and 2 it goes to the previous page.
        /// </summary>
        public void OnBackPressed()
        {
            if (DidSuccessfullyBookCollection)
            {
                Dismiss();
                return;
            }

            switch (MultiStepProcessViewModel.CurrentIndex)
            {
                case 0:
                    OpenExitModal();
                    break;
                case 1:
                    NavigateToCollectionMethodPage();
                    break;
                case 2:
                    NavigateToDetailsPage();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Called when returning from the picker through system Back. It re-applies the stored
        /// result, which restarts the timer and refreshes the text. It is skipped after a
        /// successful booking so the countdown does not restart.
        /// </summary>
        public void UpdateTimeslot()
        {
            // Handle System Back action while coming back from the TimeslotPickerView
            if (_timeslotResult != null && !DidSuccessfullyBookCollection)
            {
                UpdateWithTimeslotResult(_timeslotResult);
            }
        }

        /// <summary>
        /// Starts the location fetch. The view shows the Loading state until it finishes.
        /// </summary>
        public async void ViewDidLoad()
        {
            await FetchLocationInfoAsync();
        }

        /// <summary>
        /// Goes back to step 1 and opens the picker directly. It navigates through the service, so
        /// no details-screen state is logged, though OpenTimeslotPicker still logs the timeslot
        /// action.
        /// </summary>
        public void OnRebookPressed()
        {
            MultiStepProcessViewModel.CurrentIndex = 1;
            NavigationService?.NavigateToDetailsPage();
            ShouldDisplayBookingRequestErrorDisclaimer = false;
            OpenTimeslotPicker();
        }

        /// <summary>
        /// DriverViewModel calls this through the listener interface. The last remaining row is
        /// cleared instead of removed, which keeps Drivers non-empty.
        /// </summary>
        void DriverViewModel.IDriverCellListener.OnRemoveTapped(DriverViewModel driver)
        {
            if (Drivers.Count == 1)
            {
                driver.Name = string.Empty;
                driver.Email = string.Empty;
                driver.Notes = string.Empty;
            }
            else
            {
                Drivers.Remove(driver);
            }
            CollectionDetailsPageContinueCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Each collector field change re-evaluates Continue, because CanNavigateToConfirmationPage
        /// reads the name, notes and email.
        /// </summary>
        public void OnCollectorsNameChanged()
        {
            CollectionDetailsPageContinueCommand.RaiseCanExecuteChanged();
        }

        public void OnCollectorsNotesChanged()
        {
            CollectionDetailsPageContinueCommand.RaiseCanExecuteChanged();
        }

        public void OnCollectorsEmailChanged()
        {
            CollectionDetailsPageContinueCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Restores the booking and banner flags. FetchLocationInfoAsync reads
        /// DidSuccessfullyBookCollection in edit mode, so the restored flag affects that fetch only
        /// if it is set before the fetch reaches that check.
        /// </summary>
        public void SetupWithState(bool didSuccessfullyBook, bool shouldDisplayConfirmationBanner)
        {
            DidSuccessfullyBookCollection = didSuccessfullyBook;
            ShouldDisplayConfirmationBanner = shouldDisplayConfirmationBanner;
        }

        /// <summary>
        /// Releases any held timeslot without waiting for the server, then stops the timer so no
        /// further ticks touch this object.
        /// </summary>
        public void SafeDispose()
        {
            // fire-and-forget call
            CancelExistingTimeslotWithFireAndForget();

            _timeslotReservationTimer?.Stop();
            _timeslotReservationTimer?.Dispose();
        }

        /// <summary>
        /// When the booking can't be edited, the error button only dismisses the flow. Otherwise it
        /// retries the whole fetch.
        /// </summary>
        private async Task OnErrorActionButtonPressed()
        {
            if (CollectionNotEditable)
            {
                NavigationService?.Dismiss();
            }
            else
            {
                await FetchLocationInfoAsync();
            }
        }

        /// <summary>
        /// Location info is fetched first in both modes. Edit mode then loads all collections to
        /// find this booking and decides between content, prepopulated details or the not-editable
        /// error. Any ApiException leaves the view in the Error state and logs which request
        /// failed.
        /// </summary>
        private async Task FetchLocationInfoAsync()
        {
            ViewState.CurrentState = ViewState.State.Loading;

            try
            {
                LocationInfo = await _collectionsService.FetchLocationInfoAsync(_input.Location);

                if (_input.IsEditing)
                {
                    try
                    {
                        // Failures of this second request are caught here and logged separately as
                        // "Booking list request".
                        var collections = await _collectionsService.FetchCollectionsAsync();

                        // The booking is matched by reference. If it is not found, the error state
                        // is shown.
                        var vehicle = collections.Vehicles.FirstOrDefault(it => it.BookingInformation?.BookingReference == _input.BookingReference);

                        if (vehicle == null)
                        {
                            LogError("Booking list request");
                            ViewState.CurrentState = ViewState.State.Error;
                            return;
                        }

                        // Kept as the reference for change detection, edited-field analytics and
                        // the edit request.
                        _initialBookingInformation = vehicle.BookingInformation;
                        _initialCollectionAgents = vehicle.CollectionAgents;

                        // Shows the booking's method on the method page before the branches below
                        // may overwrite it.
                        CollectionMethodPageCollectionMethodText = FormatDetailsPageCollectionMethodText();

                        // Check if current booking allows edit action
                        if (_initialBookingInformation.CanBeCanceled)
                        {
                            // Starting either from the Collection method screen or the Details one
                            // Doing check to avoid moving the user back to the second step of BookCollection flow while coming back from the CollectionSummaryView
                            if (DidSuccessfullyBookCollection)
                            {
                                // After a successful booking the flow has already reached the
                                // summary. The view is only shown, without navigating or
                                // prepopulating again.
                                ViewState.CurrentState = ViewState.State.Content;
                                CollectionMethodPageCollectionMethodText = CollectionMethodText;
                            }
                            else
                            {
                                // Details is the first editable step. NavigateToDetailsPage logs
                                // that screen before the rows are filled.
                                NavigateToDetailsPage();
                                ViewState.CurrentState = ViewState.State.Content;
                                PrepopulateCollectionData(vehicle);
                            }
                        }
                        else
                        {
                            // This switches the error texts to the outside-interval messages and
                            // the button to Back.
                            CollectionNotEditable = true;
                            ViewState.CurrentState = ViewState.State.Error;
                        }
                    }
                    catch (ApiResponseException)
                    {
                        LogError("Booking list request");

                        ViewState.CurrentState = ViewState.State.Error;
                    }
                }
                else
                {
                    // A new booking needs no existing data and stays on the method page.
                    ViewState.CurrentState = ViewState.State.Content;

                    // Switch back to the Collection method
                    CollectionMethodPageCollectionMethodText = CollectionMethodText;
                }
            }
            catch (ApiException)
            {
                LogError("Branch information request");

                ViewState.CurrentState = ViewState.State.Error;
            }
        }

        /// <summary>
        /// The booking must have at least one collection agent. The first fills the existing
        /// Drivers[0] row, and InitialName records the original key used by ComputeEditedFields.
        /// The booking's collection method tile is selected, for the summary after the edit.
        /// </summary>
        private void PrepopulateCollectionData(CollectionVehicle viewModel)
        {
            // Precondition: the booking's method name must equal a tile title, or First throws.
            TimeslotText = CollectionInformationFormatter.FormatTimeslotText(viewModel.BookingInformation.StartDate, viewModel.BookingInformation.EndDate);
            SelectCollectionMethod(CollectionMethodTiles.First(tile => tile.Title == viewModel.BookingInformation.CollectionType.GetCollectionMethodName()));

            // Precondition: the booking has at least one collection agent, or this index throws.
            Drivers[0].Name = viewModel.CollectionAgents[0].Name;
            Drivers[0].Email = viewModel.CollectionAgents[0].Email;
            Drivers[0].Notes = viewModel.CollectionAgents[0].Notes;
            Drivers[0].InitialName = viewModel.CollectionAgents[0].Name;

            // Each further agent gets a new row, also tagged with its original name.
            for (int i = 1; i < viewModel.CollectionAgents.Count; i++)
            {
                Drivers.Add(new DriverViewModel(this)
                {
                    Name = viewModel.CollectionAgents[i].Name,
                    Email = viewModel.CollectionAgents[i].Email,
                    Notes = viewModel.CollectionAgents[i].Notes,
                    InitialName = viewModel.CollectionAgents[i].Name
                });
            }
        }

        /// <summary>
        /// Runs as an async void command handler and picks the request by mode.
        /// </summary>
        private async void ConfirmCollection()
        {
            if (_input.IsEditing)
            {
                await EditCollection();
            }
            else
            {
                await BookCollection();
            }
        }

        /// <summary>
        /// Sends a new booking for the held timeslot. The title shows the pending state and the
        /// button stays disabled until the finally block restores both. On an ApiException the
        /// booking-error disclaimer is shown.
        /// </summary>
        private async Task BookCollection()
        {
            ShouldDisplayBookingRequestErrorDisclaimer = false;
            ConfirmBookingButtonTitle = AppResources.ConfirmingBookingButtonTitle;
            try
            {
                BookCollectionRequestInProgress = true;
                // Reads the held result directly. The confirmation command is enabled only when
                // IsTimeslotValid holds, and in a new booking that requires a non-null result.
                var timeslot = _timeslotResult.Timeslot;
                var customer = new Customer();
                var response = await _collectionsService.BookCollection(timeslot, _timeslotResult.TimeslotId, CurrentlySelectedCollectionMethod.CollectionMethodType.ToString(), _input.Location, CreateListOfVehiclesToBeBooked(), customer, CreateCollectionAgents());

                DidSuccessfullyBookCollection = true;
                // Stopping the timer keeps the countdown and the expiry dialog from firing after
                // the booking is made.
                _timeslotReservationTimer?.Stop();
                // The reference is taken from the first response entry. It is null for an empty
                // response.
                var bookingReference = response.FirstOrDefault()?.BookingReference;
                LogSuccessfulBooking(bookingReference);
                NavigateToSummaryPage(bookingReference, timeslot.StartDate, timeslot.EndDate);
            }
            catch (ApiException)
            {
                LogBookingError();

                ShouldDisplayBookingRequestErrorDisclaimer = true;
            }
            finally
            {
                ConfirmBookingButtonTitle = AppResources.ConfirmBookingButtonTitle;
                BookCollectionRequestInProgress = false;
            }
        }

        /// <summary>
        /// Sends the edit using the new timeslot if one was picked, or the booking's original dates
        /// otherwise. The timeslot id is null when the slot was not changed.
        /// </summary>
        private async Task EditCollection()
        {
            ShouldDisplayBookingRequestErrorDisclaimer = false;
            ConfirmBookingButtonTitle = AppResources.ConfirmingBookingButtonTitle;
            try
            {
                BookCollectionRequestInProgress = true;

                var startDate = _timeslotResult?.Timeslot?.StartDate ?? _initialBookingInformation.StartDate;
                var endDate = _timeslotResult?.Timeslot?.EndDate ?? _initialBookingInformation.EndDate;

                // The collection type comes from the original booking, because the method is not
                // editable in this mode.
                var response = await _collectionsService.EditCollection(startDate, endDate, _input.BookingReference, _timeslotResult?.TimeslotId,
                    _initialBookingInformation.CollectionType.ToString(), _input.Location, CreateListOfVehiclesToBeBooked(), CreateCollectionAgents());

                DidSuccessfullyBookCollection = true;
                _timeslotReservationTimer?.Stop();

                // A null response gives a null reference, which is passed on to the summary.
                var bookingReference = response?.BookingReference;

                NavigateToSummaryPage(bookingReference, startDate, endDate);
            }
            catch (ApiException)
            {
                LogBookingError();

                ShouldDisplayBookingRequestErrorDisclaimer = true;
            }
            finally
            {
                ConfirmBookingButtonTitle = AppResources.ConfirmChangesButtonTitle;
                BookCollectionRequestInProgress = false;
            }
        }

        /// <summary>
        /// The exit modal receives the default parameters plus the location for its own analytics,
        /// and it receives the booking mode.
        /// </summary>
        private void OpenExitModal()
        {
            var parameters = CreateDefaultParameters();
            parameters[CollectionBranchLocation] = _input.Location;

            NavigationService?.OpenExitModal(new CancelBookingFlowViewModel.Input
            {
                AnalyticsParameters = parameters,
                IsEditing = _input.IsEditing
            });
        }

        /// <summary>
        /// Only rows with a name become agents. For example, rows "A" and "" give one agent.
        /// </summary>
        private List<CollectionAgent> CreateCollectionAgents()
        {
            var collectors = new List<CollectionAgent>();

            // Remove any empty name fields
            foreach (var driverCell in Drivers.Where(driver => !string.IsNullOrEmpty(driver.Name)))
            {
                var collector = new CollectionAgent
                {
                    Name = driverCell.Name,
                    Email = driverCell.Email,
                    Notes = driverCell.Notes
                };
                collectors.Add(collector);
            }

            return collectors;
        }

        /// <summary>
        /// Maps each input vehicle to the booking request shape, always with an empty
        /// SourceSystemId.
        /// </summary>
        private List<VehicleToBeBooked> CreateListOfVehiclesToBeBooked()
        {
            var vehicles = new List<VehicleToBeBooked>();

            foreach (var vehicleToBeBooked in _input.Vehicles)
            {
                var vehicle = new VehicleToBeBooked
                {
                    SourceSystemId = string.Empty,
                    Vrm = vehicleToBeBooked.Vrm,
                    InventoryId = vehicleToBeBooked.InventoryId,
                    VehicleSpecification = new VehicleSpecification
                    {
                        Manufacturer = vehicleToBeBooked.Manufacturer,
                        Model = vehicleToBeBooked.Model,
                        Derivative = vehicleToBeBooked.Derivative,
                        PrimaryDescription = vehicleToBeBooked.PrimaryDescription,
                        SecondaryDescription = vehicleToBeBooked.SecondaryDescription
                    }
                };

                vehicles.Add(vehicle);
            }
            return vehicles;
        }

        /// <summary>
        /// The loop iterates over a copy so rows can be removed safely. The count check is
        /// re-evaluated for each row, so at least one row survives. For rows "", "" and "B", both
        /// empty rows are removed. For rows "" and "", only the first is removed. With a single
        /// row, nothing is removed or trimmed.
        /// </summary>
        private void RemoveEmptyDriversAndTrimEmails()
        {
            if (Drivers.Count > 1)
            {
                foreach (var driver in Drivers.ToList())
                {
                    if (string.IsNullOrEmpty(driver.Name) && Drivers.Count != 1)
                    {
                        Drivers.Remove(driver);
                    }
                    driver.Email = driver.Email?.Trim();
                }
            }
        }
        /// <summary>
        /// Loads the three step labels and starts at step 0.
        /// </summary>
        private void SetBookCollectionSteps()
        {
            MultiStepProcessViewModel.Steps.Reset(BookCollectionSteps());
            MultiStepProcessViewModel.CurrentIndex = 0;
        }

        private List<Vm.StepViewModel> BookCollectionSteps()
        {
            return new List<Vm.StepViewModel>
            {
                new Vm.StepViewModel(AppResources.CollectionText),
                new Vm.StepViewModel(AppResources.DetailsText),
                new Vm.StepViewModel(AppResources.ConfirmText)
            };
        }

        /// <summary>
        /// Returns from confirmation to the details page in collector-editing mode. The index is
        /// set before logging so the log names the details step.
        /// </summary>
        private void EditCollectionCollectors()
        {
            MultiStepProcessViewModel.CurrentIndex = 1;
            LogCollectionDetailsViewWillAppear();
            ShouldDisplayBookingRequestErrorDisclaimer = false;
            NavigationService?.NavigateToDetailsPageToEditCollectors();
        }

        /// <summary>
        /// Opens the picker on top of the details page.
        /// </summary>
        private void EditCollectionDateAndTime()
        {
            NavigateToDetailsPage();
            OpenTimeslotPicker();
        }

        /// <summary>
        /// After a booking the flow closes directly. Before that, the user must confirm through the
        /// exit modal.
        /// </summary>
        private void Dismiss()
        {
            if (DidSuccessfullyBookCollection)
            {
                NavigationService?.Dismiss();
            }
            else
            {
                OpenExitModal();
            }
        }

        /// <summary>
        /// Requires LocationInfo and a selected tile. In edit mode PrepopulateCollectionData
        /// selects the tile. The confirmation banner flag is set before navigating.
        /// </summary>
        private void NavigateToSummaryPage(string bookingReference, DateTime startDate, DateTime endDate)
        {
            var summaryInput = new CollectionSummaryViewModel.CollectionSummaryInput
            {
                LocationName = LocationInfo.LocationName,
                CancellationDeadline = LocationInfo.CancellationDeadlineInHours ?? DefaultCancellationHours,
                Address = LocationInfo.Address,
                Message = LocationInfo.Message,
                CollectionDate = CollectionInformationFormatter.FormatCollectionDate(startDate, endDate),
                CollectionMethodType = CurrentlySelectedCollectionMethod.CollectionMethodType,
                BookedVehicles = VehiclesToBeBooked.ToList(),
                CollectionAgents = CreateCollectionAgentsList(),
                PhoneNumber = LocationInfo.PhoneNumber,
                BookingReference = bookingReference,
                AnalyticsParameters = CreateAnalyticsParametersForSummary()
            };

            ShouldDisplayConfirmationBanner = true;

            NavigationService?.NavigateToSummaryPage(summaryInput);
        }

        /// <summary>
        /// Copies every row, including unnamed ones, unlike CreateCollectionAgents.
        /// </summary>
        private List<SummaryCollectionAgentViewModel> CreateCollectionAgentsList()
        {
            var agents = new List<SummaryCollectionAgentViewModel>();

            foreach (var driver in Drivers)
            {
                agents.Add(new SummaryCollectionAgentViewModel { Name = driver.Name, Email = driver.Email, Notes = driver.Notes });
            }
            return agents;
        }

        /// <summary>
        /// The index is set before logging so the default parameters report step 1.
        /// </summary>
        private void NavigateToDetailsPage()
        {
            MultiStepProcessViewModel.CurrentIndex = 1;
            ShouldDisplayBookingRequestErrorDisclaimer = false;
            NavigateAndLogCollectionDetailsPage();
        }

        /// <summary>
        /// Empty rows are removed first so UpdateChangedFields compares the remaining rows by
        /// position. The index is set before logging the confirmation screen.
        /// </summary>
        private void NavigateToConfirmationPage()
        {
            RemoveEmptyDriversAndTrimEmails();
            MultiStepProcessViewModel.CurrentIndex = 2;
            UpdateChangedFields();
            NavigateAndLogCollectionConfirmationPage();
        }

        /// <summary>
        /// Edit mode only. Rows are compared with the original agents by position. For example,
        /// with 2 original agents and 3 rows, rows 0 and 1 are checked and row 2 is marked new.
        /// </summary>
        private void UpdateChangedFields()
        {
            if (!_input.IsEditing)
            {
                return;
            }

            for (var i = 0; i < Drivers.Count; i++)
            {
                if (i < _initialCollectionAgents.Count)
                {
                    Drivers[i].CheckUpdatedFields(_initialCollectionAgents[i]);
                }
                else
                {
                    Drivers[i].MarkAsNew();
                }
            }
        }

        /// <summary>
        /// Cleans up the rows and goes back to step 0, logging the method screen.
        /// </summary>
        private void NavigateToCollectionMethodPage()
        {
            RemoveEmptyDriversAndTrimEmails();
            MultiStepProcessViewModel.CurrentIndex = 0;
            NavigateAndLogCollectionMethodPage();
        }

        private void NavigateAndLogCollectionMethodPage()
        {
            LogCollectionMethodViewWillAppear();
            NavigationService?.NavigateToCollectionMethod();
        }

        private void NavigateAndLogCollectionDetailsPage()
        {
            LogCollectionDetailsViewWillAppear();
            NavigationService?.NavigateToDetailsPage();
        }

        private void NavigateAndLogCollectionConfirmationPage()
        {
            LogCollectionConfirmationViewWillAppear();
            NavigationService?.NavigateToBookingConfirmationPage();
        }

        /// <summary>
        /// Requires LocationInfo for the lead times. The picker gets the held timeslot id, if any,
        /// and one required slot per vehicle. In edit mode it also gets the current dates, taken
        /// from a newly picked slot or else from the original booking.
        /// </summary>
        private void OpenTimeslotPicker()
        {
            var timeslotInput = new TimeslotPickerViewModel.Input
            {
                MinLeadTime = LocationInfo.LeadTimeMin,
                MaxLeadTime = LocationInfo.LeadTimeMax,
                Location = CollectionLocation,
                NumberOfRequiredSlots = VehiclesToBeBooked.Count,
                ExistingTimeslotId = _timeslotResult?.TimeslotId,
                IsEditing = _input.IsEditing,
                AnalyticsParameters = CreateDefaultParameters()
            };

            if (_input.IsEditing)
            {
                timeslotInput.CurrentTimeslotStartDate = _timeslotResult?.Timeslot?.StartDate ?? _initialBookingInformation.StartDate;
                timeslotInput.CurrentTimeSlotEndDate = _timeslotResult?.Timeslot?.EndDate ?? _initialBookingInformation.EndDate;

                timeslotInput.TimeslotUpdated = TimeslotUpdated;
            }

            LogChooseTimeslot();
            NavigationService?.NavigateToTimeslotPicker(timeslotInput);
        }

        private void CreateVehiclesList()
        {
            foreach (var vehicle in _input.Vehicles)
            {
                VehiclesToBeBooked.Add(new BookCollectionVehicleViewModel(vehicle));
            }
        }

        /// <summary>
        /// Runs the tile's own selection callback, which is SelectCollectionMethod. A null tile or
        /// callback does nothing.
        /// </summary>
        private void OnTileTapped(CollectionMethodTileViewModel viewModel)
        {
            viewModel?.OnSelected?.Invoke(viewModel);
        }

        private void AddDriver()
        {
            Drivers.Add(new DriverViewModel(this));
        }

        /// <summary>
        /// Gives "&lt;method label&gt; - &lt;method name&gt;". It uses the original booking's
        /// method when editing and the selected tile otherwise, so a new booking needs a selected
        /// tile.
        /// </summary>
        private string FormatDetailsPageCollectionMethodText()
        {
            if (_input.IsEditing)
            {
                return $"{CollectionMethodText} - {_initialBookingInformation.CollectionType.GetCollectionMethodName()}";
            }

            return $"{CollectionMethodText} - {CurrentlySelectedCollectionMethod.Title}";
        }

        /// <summary>
        /// Selects tiles by title equality, and every other tile is deselected.
        /// </summary>
        private void SelectCollectionMethod(CollectionMethodTileViewModel viewModel)
        {
            foreach (var method in CollectionMethodTiles)
            {
                method.IsSelected = method.Title == viewModel.Title;
            }
        }

        private void OpenCollectionMethodHelp()
        {
            LogCollectionMethodHelpOpened();
            NavigationService?.OpenCollectionMethodHelp();
        }

        /// <summary>
        /// Gates the final confirm button. Both checkboxes must be ticked, the timeslot valid, and
        /// no request running.
        /// </summary>
        private bool CanNavigateToSummaryPage()
        {
            return StorageFeesChecked
                && BookingRefChecked
                && IsTimeslotValid()
                && !BookCollectionRequestInProgress;
        }

        /// <summary>
        /// A new booking always counts as changed. In edit mode, a different row count counts as a
        /// change. Otherwise the rows are compared with the original agents by position on name,
        /// notes and email. With no difference, only a changed timeslot counts. For example, the
        /// same collectors plus a newly picked slot gives true.
        /// </summary>
        private bool HasMadeChangesToInitialState()
        {
            if (!_input.IsEditing)
            {
                // Always navigate to next step if user booking a new collection
                return true;
            }

            if (_initialCollectionAgents.Count != Drivers.Count)
            {
                return true;
            }

            for (int i = 0; i < _initialCollectionAgents.Count; i++)
            {
                if (_initialCollectionAgents[i].Name != Drivers[i].Name
                || _initialCollectionAgents[i].Notes != Drivers[i].Notes
                || _initialCollectionAgents[i].Email != Drivers[i].Email)
                {
                    return true;
                }
            }

            return TimeslotUpdated;
        }

        /// <summary>
        /// In a new booking a held result is required. In edit mode the original slot stays valid
        /// until the user picks another. After that pick expires, the result is null but
        /// TimeslotUpdated stays true, so the user must pick again.
        /// </summary>
        private bool IsTimeslotValid()
        {
            // cover edit scenarios in which the user hasn't edited the timeslot
            return _timeslotResult != null
                || (_input.IsEditing && !TimeslotUpdated);
        }

        // This is a async void method that is a fire and forget version of async call.
#pragma warning disable VSTHRD100 // Avoid async void methods
        private async void CancelExistingTimeslotWithFireAndForget()
        {
            try
            {
                // Only a held timeslot id is cancelled. Without one this does nothing.
                if (_timeslotResult?.TimeslotId != null)
                {
                    await _collectionsService.CancelTimeslotBooking(_timeslotResult.TimeslotId);
                }
            }
            catch (Exception)
            {
                // If anything goes wrong here, we silently fail to cancel the timslot and let the
                // backend timer deal with freeing it up instead.
            }
        }
#pragma warning restore VSTHRD100 // Avoid async void methods

        private string GetStorageFeesLinkWithScreenName(string screenName)
        {
            return _appConfiguration.StorageFeesLink.UriAddQuery("ICID", $"bap||buyerapp|collections_storage_fee||{screenName}").UriEncode();
        }

        /// <summary>
        /// Stores the picked slot and shows its time. The timer is created once and then restarted
        /// with Stop and Start, so a new pick restarts the countdown. Both continue commands are
        /// re-evaluated because IsTimeslotValid now holds.
        /// </summary>
        public void UpdateWithTimeslotResult(TimeslotPickerViewModel.TimeslotResult result)
        {
            _timeslotResult = result;
            _collectionStartDate = result.Timeslot.StartDate;
            _collectionEndDate = result.Timeslot.EndDate;

            if (_timeslotReservationTimer == null)
            {
                _timeslotReservationTimer = new System.Timers.Timer();
                _timeslotReservationTimer.Interval = 1000;
                _timeslotReservationTimer.Elapsed += OnTimerEvent;
            }

            _timeslotReservationTimer.Stop();
            _timeslotReservationTimer.Start();
            TimeslotText = CollectionInformationFormatter.FormatTimeslotText(_collectionStartDate, _collectionEndDate);
            TimeslotUpdated = true;
            RaisePropertyChanged(nameof(ShouldDisplayTimerMessageDisclaimer));
            CollectionDetailsPageContinueCommand.RaiseCanExecuteChanged();
            CollectionConfirmationPageContinueCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Runs on a timer thread once a second. Time left is the result's expiration minus the
        /// local clock. UI changes go through the dispatcher.
        /// </summary>
        private void OnTimerEvent(object sender, ElapsedEventArgs e)
        {
            var timeLeft = _timeslotResult.ExpirationTime.Subtract(DateTime.Now);

            _dispatcher.Dispatch(() => UpdateExpirationTime(timeLeft));

            // At expiry the timer stops and, when a navigation service is attached, the result is
            // cleared. The UI then falls back to the placeholder text, re-checks both commands and
            // opens the time-elapsed dialog.
            if (timeLeft.TotalSeconds <= 0)
            {
                _timeslotReservationTimer.Stop();

                // If the user is currently on the confirm screen, we delegate to the confirm flow and just update the state
                if (NavigationService != null)
                {
                    LogTimeslotExpired();
                    _timeslotResult = null;
                }

                _dispatcher.Dispatch(() =>
                {
                    RaisePropertyChanged(nameof(ShouldDisplayTimerMessageDisclaimer));
                    TimeslotText = AppResources.DateAndTimePlaceholderText;
                    CollectionDetailsPageContinueCommand.RaiseCanExecuteChanged();
                    CollectionConfirmationPageContinueCommand.RaiseCanExecuteChanged();
                    NavigationService?.NavigateToTimeElapsedDialog();
                });
            }
        }

        /// <summary>
        /// Input to the flow. Vehicles must be non-null because the constructor iterates it.
        /// BookingReference is used only when IsEditing is true.
        /// </summary>
        public class BookCollectionInput
        {
            public string Location { get; set; }
            public List<CollectionVehicle> Vehicles { get; set; }
            public bool IsEditing { get; set; }
            public string BookingReference { get; set; }
        }

        /// <summary>
        /// Supplied by the view. Every call here goes through a null-conditional, so navigation
        /// does nothing while the service is unset.
        /// </summary>
        public interface INavigationService
        {
            void Dismiss();
            void OpenExitModal(CancelBookingFlowViewModel.Input input);
            void OpenCollectionMethodHelp();
            void NavigateToDetailsPage();
            void NavigateToDetailsPageToEditCollectors();
            void NavigateToSummaryPage(CollectionSummaryViewModel.CollectionSummaryInput input);
            void NavigateToCollectionMethod();
            void NavigateToTimeslotPicker(TimeslotPickerViewModel.Input input);
            void NavigateToTimeElapsedDialog();
            void NavigateToBookingConfirmationPage();
        }

        /// <summary>
        /// Inserts the formatted countdown into the resource message.
        /// </summary>
        public string TimeslotExpirationMessage => string.Format(AppResources.BookingTimerMessageFormat, TimeslotExpirationTime);
        /// <summary>
        /// Shown only when a result is held and at least one timer tick has set the countdown.
        /// </summary>
        public bool ShouldDisplayTimerMessageDisclaimer => _timeslotResult != null && TimeslotExpirationTime != null;

        /// <summary>
        /// Visibility is captured before the change so the disclaimer event is raised only when its
        /// visibility actually flips.
        /// </summary>
        public string TimeslotExpirationTime
        {
            get => _timeslotExpirationTime;
            set
            {
                var oldValue = ShouldDisplayTimerMessageDisclaimer;
                if (Set(ref _timeslotExpirationTime, value))
                {
                    RaisePropertyChanged(nameof(TimeslotExpirationMessage));
                    if (oldValue != ShouldDisplayTimerMessageDisclaimer)
                    {
                        RaisePropertyChanged(nameof(ShouldDisplayTimerMessageDisclaimer));
                    }
                }
            }
        }
        /// <summary>
        /// Under a minute only the seconds are shown: 45 seconds gives "45sec". Otherwise the
        /// minutes and seconds components are shown: 2 minutes 5 seconds gives "2min 5sec".
        /// </summary>
        private void UpdateExpirationTime(TimeSpan timeLeft)
        {
            if (timeLeft.TotalMinutes < 1)
            {
                TimeslotExpirationTime = timeLeft.ToString("s'sec'", System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                TimeslotExpirationTime = timeLeft.ToString("m'min 's'sec'", System.Globalization.CultureInfo.InvariantCulture);
            }

        }
    }
}
