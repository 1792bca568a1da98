/*
 * Backs the screen for managing an existing collection booking. The constructor picks which manage
 * options to show from the booking input. Read-only properties turn that input into display text
 * and flags, and each option or link tap logs an analytics action before asking NavigationService
 * to move on. The booking input is the only source for every property and navigation payload.
 * NavigationService is set after construction; while it is null, taps still log analytics but
 * navigate nowhere.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.Collections
{
    using System.Collections.Generic;
    using System.Linq;
    using RenleMex.BuyerApp.Api.Data.BuyerApi;
    using RenleMex.BuyerApp.Core.Analytics;
    using RenleMex.BuyerApp.Core.Collections;
    using RenleMex.BuyerApp.Core.Configuration;
    using RenleMex.BuyerApp.Core.Extensions;
    using RenleMex.BuyerApp.Core.Resx;
    using GalaSoft.MvvmLight.Command;

    public class ManageCollectionViewModel
    {
        /// <summary>
        /// Used both as the analytics action name and as the parameter key that holds which option
        /// was chosen.
        /// </summary>
        private const string ManageBookingOptionSelected = "manage-booking-options-selected";
        private const string CollectionBranchKey = "collection-branch";
        private const string CollectionVrmsKey = "collection-vrms";
        private const string CollectionVehicleTypesKey = "collection-vehicleTypes";
        private const string NumberOfVehiclesKey = "number-of-vehicles-available";
        /// <summary>
        /// Values for the selected-option parameter, one for each tappable choice on this screen.
        /// </summary>
        private const string ManageOptionEdit = "edit-your-booking";
        private const string ManageOptionCancel = "cancel-collection";
        private const string ManageOptionDetails = "view-booking-details";
        private const string ManageOptionCantMakeIt = "cant-make-it";

        /// <summary>
        /// Sent as the CID query value on the locations link.
        /// </summary>
        private const string CancelUnavailableLinkCampaignId =
            "bap|obrovio|buyer-app|technical|manage-collection-service-unavailable|collections|locations";

        private ManageCollectionBookingInput _input;
        private IAppConfiguration _appConfiguration;
        private IAnalyticsLogger _analyticsLogger;

        public ManageCollectionViewModel(IAppConfiguration appConfiguration, IAnalyticsLogger analyticsLogger, ManageCollectionBookingInput input)
        {
            _input = input;
            _appConfiguration = appConfiguration;
            _analyticsLogger = analyticsLogger;

            // Edit and cancel are offered together only when the booking can still be cancelled;
            // otherwise the view option is the only entry. The options get method groups bound to
            // this instance, so NavigationService is read when the option is tapped, not when the
            // list is built.
            if (_input.CanCancelBooking)
            {
                ManageOptions = new SmartObservableCollection<CollectionsManageOptionViewModel>
                {
                    CollectionsManageOptionViewModel.Edit(NavigateToEditBooking),
                    CollectionsManageOptionViewModel.Cancel(NavigateToCancelBooking, _input.CancellationDeadline),
                    CollectionsManageOptionViewModel.View(NavigateToCollectionSummary),
                };
            }
            else
            {
                ManageOptions = new SmartObservableCollection<CollectionsManageOptionViewModel>
                {
                    CollectionsManageOptionViewModel.View(NavigateToCollectionSummary),
                };
            }

            BackCommand = new RelayCommand(OnBackButtonTapped);
            CantMakeItLinkCommand = new RelayCommand(OnCantMakeItLinkTapped);
        }

        public interface INavigationService
        {
            void NavigateToEditBooking(BookCollectionViewModel.BookCollectionInput input);

            void NavigateToCancelBooking(CancelCollectionBookingViewModel.CancelCollectionBookingInput input);

            void NavigateToCollectionSummary(CollectionSummaryViewModel.CollectionSummaryInput input);

            void Dismiss();
        }

        public INavigationService NavigationService { get; set; }

        public SmartObservableCollection<CollectionsManageOptionViewModel> ManageOptions { get; }

        public string VehicleDescription => _input.Description;

        public string VehicleVrm => _input.Vrm;

        /// <summary>
        /// Both strings get the booking date as argument 0 and the branch as argument 1; they
        /// differ only in the resource format used.
        /// </summary>
        public string CollectionBookingDateMessage => string.Format(
                    AppResources.ManageCollectionBookingInfo,
                    _input.BookingDate,
                    _input.BranchLocation);

        public string CollectionBookingDateMessageSubstring => string.Format(
                    AppResources.ManageCollectionBookingInfoBoldSubstring,
                    _input.BookingDate,
                    _input.BranchLocation);

        public string MultiVehicleCollectionWarning => AppResources.ManageCollectionMultiBookingWarning;

        public string CancelUnavailableTitle => AppResources.ManageCollectionCancelUnavailableTitle;

        /// <summary>
        /// The integer deadline is passed to the resource text as argument 0.
        /// </summary>
        public string CancelUnavailableInfo => string.Format(
                    AppResources.ManageCollectionCancelUnavailableText,
                    _input.CancellationDeadline);

        public string CancelUnavailableBranchInfo => AppResources.ManageCollectionCancelUnavailableBranchText;

        public string CancelUnavailableLinkPlaceholder => AppResources.ManageCollectionCancelUnavailableLocationsLinkPlaceholder;

        /// <summary>
        /// Built from the configured base URL plus /locations, then passed through the UriAddQuery
        /// extension with the campaign id as CID, and finally through UriEncode.
        /// </summary>
        public string CancelUnavailableLink =>
            (_appConfiguration.AuctionViewBaseUrl + "/locations")
            .UriAddQuery("CID", CancelUnavailableLinkCampaignId)
            .UriEncode();

        public string BackButtonTitle => AppResources.ManageCollectionBackButtonTitle;

        /// <summary>
        /// Needs Vehicles to be non-null; the warning shows with two or more vehicles and stays
        /// hidden with one or none.
        /// </summary>
        public bool ShouldDisplayMultiBookingWarning => _input.Vehicles.Count > 1;

        /// <summary>
        /// Mirrors the constructor's choice: when this is true, the view option is the only one
        /// listed.
        /// </summary>
        public bool ShouldDisplayCancelUnavailable => !_input.CanCancelBooking;

        public RelayCommand BackCommand { get; }

        public RelayCommand CantMakeItLinkCommand { get; }

        /// <summary>
        /// Builds the summary payload entirely from the booking input, wrapping each vehicle in a
        /// new BookCollectionVehicleViewModel, then logs the choice and navigates.
        /// </summary>
        private void NavigateToCollectionSummary()
        {
            var input = new CollectionSummaryViewModel.CollectionSummaryInput
            {
                BookingReference = _input.BookingReference,
                LocationName = _input.BranchLocation,
                CancellationDeadline = _input.CancellationDeadline,
                CollectionDate = _input.BookingDate,
                CollectionMethodType = _input.CollectionMethodType,
                BookedVehicles = _input.Vehicles.Select(vehicle => new BookCollectionVehicleViewModel(vehicle)).ToList(),
                AnalyticsParameters = CollectionSummaryViewModel.AnalyticsParamsForView(),
                CollectionAgents = _input.CollectionAgents,
            };
            // Logging comes first, so the action is recorded even when NavigationService is unset.
            LogSelectedOption(ManageOptionDetails);
            NavigationService?.NavigateToCollectionSummary(input);
        }

        private void NavigateToCancelBooking()
        {
            var input = new CancelCollectionBookingViewModel.CancelCollectionBookingInput
            {
                BookingReference = _input.BookingReference,
                CanCancelBooking = _input.CanCancelBooking,
                CancellationDeadline = _input.CancellationDeadline,
                BranchLocation = _input.BranchLocation,
                Vehicles = _input.Vehicles.Select(vehicle => new BookCollectionVehicleViewModel(vehicle)).ToList(),
            };
            LogSelectedOption(ManageOptionCancel);
            NavigationService?.NavigateToCancelBooking(input);
        }

        /// <summary>
        /// Unlike the summary and cancel payloads, edit passes the input's own Vehicles list
        /// instance rather than a mapped copy, and marks IsEditing along with the existing booking
        /// reference.
        /// </summary>
        private void NavigateToEditBooking()
        {
            var input = new BookCollectionViewModel.BookCollectionInput
            {
                Location = _input.BranchLocation,
                Vehicles = _input.Vehicles,
                IsEditing = true,
                BookingReference = _input.BookingReference,
            };
            LogSelectedOption(ManageOptionEdit);
            NavigationService?.NavigateToEditBooking(input);
        }

        private void OnBackButtonTapped()
        {
            NavigationService?.Dismiss();
        }

        /// <summary>
        /// Only logs; this view model does no navigation for the can't-make-it link.
        /// </summary>
        private void OnCantMakeItLinkTapped()
        {
            LogSelectedOption(ManageOptionCantMakeIt);
        }

        /// <summary>
        /// Every logged action carries the branch, the pipe-joined VRMs and vehicle types, the
        /// vehicle count and the chosen option. For two vehicles with VRMs AB12 and CD34, the VRM
        /// value is "AB12|CD34" and the count is "2".
        /// </summary>
        private void LogSelectedOption(string key)
        {
            var parameters = new Dictionary<string, string>()
            {
                { CollectionBranchKey, _input.BranchLocation },
                { CollectionVrmsKey, CreateVrmList(_input.Vehicles) },
                { CollectionVehicleTypesKey, CreateVehicleTypeList(_input.Vehicles) },
                { ManageBookingOptionSelected, key },
                { NumberOfVehiclesKey, $"{_input.Vehicles.Count}" },
            };

            _analyticsLogger.LogAction(ManageBookingOptionSelected, parameters, false);
        }

        /// <summary>
        /// An empty vehicle list gives an empty string, and a null VRM joins as an empty segment.
        /// </summary>
        private string CreateVrmList(List<CollectionVehicle> vehicles)
        {
            var vrmList = vehicles.Select(vehicle => vehicle.Vrm);
            return string.Join("|", vrmList);
        }

        private string CreateVehicleTypeList(List<CollectionVehicle> vehicles)
        {
            var vehicleType = vehicles.Select(vehicle => vehicle.VehicleType);
            return string.Join("|", vehicleType);
        }

        /// <summary>
        /// Booking data passed in by the caller. CanCancelBooking is read once in the constructor.
        /// The other properties are read whenever a property or tap needs them, so Vehicles must be
        /// non-null by then.
        /// </summary>
        public class ManageCollectionBookingInput
        {
            public bool CanCancelBooking { get; set; }

            public int CancellationDeadline { get; set; }

            public string BranchLocation { get; set; }

            public string BookingDate { get; set; }

            public string BookingReference { get; set; }

            public string Vrm { get; set; }

            public string Description { get; set; }

            public CollectionSummaryViewModel.CollectionMethodType CollectionMethodType { get; set; }

            public List<CollectionVehicle> Vehicles { get; set; }

            public List<SummaryCollectionAgentViewModel> CollectionAgents { get; set; }
        }
    }
}
