/*
 * Drives the delivery-booking screen for a bought vehicle. When the screen appears it fetches a
 * quote for the current address key and fills the price and address fields from it. Its setters
 * keep the request command enabled only while address, name, phone, note and terms all pass. The
 * address book hands back a chosen key through SetupWithAddressResult, which fetches the quote
 * again. RequestDelivery books against the quote's id and passes a summary to navigation. All of
 * these share _quoteByAddress, which GetQuoteByAddress sets and which address book, terms and
 * booking read, so a quote must load before those commands run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Api.Requests.BuyerApi;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.Deliveries
{
    public class BookDeliveryViewModel : ViewModelBase
    {
        /// <summary>
        /// Sale and vehicle data supplied by the caller. The view model only reads it, passing its
        /// values into analytics data, the displayed location and the delivery summary.
        /// </summary>
        public class BookDeliveryInput
        {
            public string SaleCode { get; set; }
            public string RegistrationNumber { get; set; }
            public string VehicleType { get; set; }
            public string SaleResultItemIdentifier { get; set; }
            public string Location { get; set; }
            public string OutstandingBalance { get; set; }
            public DateTime SaleDate { get; set; }
        }

        /// <summary>
        /// Screen and action names given to the analytics logger; the constants below them are keys
        /// in the custom data dictionaries sent with those events.
        /// </summary>
        private const string DeliveryDetailsScreenName = "delivery:details";
        private const string RequestDeliveryActionName = "request-delivery";
        private const string SpecialInstructionsActionName = "add-special-instructions";
        private const string AddAddressActionName = "add-address";
        private const string EditAddressActionName = "edit-address";
        private const string ErrorActionName = "error-contact-method";

        private const string AddressInteraction = "address-interaction";
        private const string RegistrationNumber = "vrm";
        private const string VehicleType = "vehicle-type";
        private const string HasError = "error";

        /// <summary>
        /// Null until the first quote succeeds, then set once from whether that first quote already
        /// carried a selected address; later quotes leave it unchanged.
        /// </summary>
        private bool? _hasPrepopulatedAddress;
        /// <summary>
        /// Null until the address book returns a result, then true for a newly added address and
        /// false for a chosen existing one.
        /// </summary>
        private bool? _wasAddressAdded;

        /// <summary>
        /// Each pattern ends in * so an empty string matches; emptiness is checked separately in
        /// CanRequestDelivery. Phone accepts digits only, so "07700 900" fails on the space. Notes
        /// accept letters, digits and whitespace, so any punctuation fails.
        /// </summary>
        private const string NameValidationRegex = @"^[a-zA-Z\s]*$";
        private const string PhoneNumberValidationRegex = "^[0-9]*$";
        private const string NotesValidationRegex = "^[a-zA-Z0-9\\s]*$";

        /// <summary>
        /// Implemented by the platform layer. Every call here goes through NavigationService?., so
        /// while no service is set, navigation requests do nothing.
        /// </summary>
        public interface INavigationService
        {
            void Dismiss();
            void NavigateToAddressBook(AddressBookViewModel.Input input);
            void NavigateToTermsAndConditionsWebPage(string linkUrl);
            void NavigateToDeliverySummary(DeliverySummaryViewModel.DeliverySummaryInput deliverySummaryInput);
            void NavigateToPhone();
        }

        private readonly BookDeliveryInput _input;
        private readonly IDeliveriesService _deliveriesService;
        private IAnalyticsLogger _analyticsLogger;

        /// <summary>
        /// Latest quote from the deliveries service, null until a fetch succeeds and replaced on
        /// each refetch. It supplies the quote id, addresses, terms link and vehicle description.
        /// </summary>
        private DeliveryQuotes _quoteByAddress;

        public ViewState ViewState { get; }
        public INavigationService NavigationService { get; set; }

        public string Title => AppResources.BookDeliveryTitle;
        public string VehicleLocationText => AppResources.BookDeliveryVehicleLocation;
        public string VehicleLocation => _input.Location;

        public string DeliveryAddressText => AppResources.MandatoryDeliveryAddressText;
        public string CustomerNameText => AppResources.MandatoryCustomerNameText;
        public string PhoneNumberText => AppResources.MandatoryPhoneNumberText;
        public string MandatorySymbolPlaceholder => AppResources.MandatorySymbolPlaceholder;

        public string NoSavedAddressesDisclaimerMessage => AppResources.NoSavedAddressesDisclaimerMessage;
        public string AddAnAddressButtonTitle => AppResources.AddAnAddressButtonTitle;


        public string DeliveryFieldValidationError => AppResources.DeliveryFieldValidationError;

        private string _deliveryPrice;
        public string DeliveryPrice
        {
            get => _deliveryPrice;
            private set
            {
                Set(ref _deliveryPrice, value);
                // HasDeliveryPrice is derived from this value, so its change is raised by hand.
                RaisePropertyChanged(() => HasDeliveryPrice);
            }
        }
        /// <summary>
        /// False only when GetQuoteByAddress found no Total and stored the pending text. Before any
        /// quote the price is null, so this reads true.
        /// </summary>
        public bool HasDeliveryPrice => DeliveryPrice != AppResources.PendingPriceText;

        private bool _hasSelectedAddress;
        public bool HasSelectedAddress
        {
            get => _hasSelectedAddress;
            set
            {
                Set(ref _hasSelectedAddress, value);
                // Each input that feeds CanRequestDelivery raises this so the bound button
                // re-checks whether it can run.
                RequestDeliveryCommand.RaiseCanExecuteChanged();
            }
        }

        private string _selectedDeliveryAddress;
        public string SelectedDeliveryAddress
        {
            get => _selectedDeliveryAddress;
            private set
            {
                Set(ref _selectedDeliveryAddress, value);
            }
        }

        private string _selectedDeliveryAddressPostcode;
        public string SelectedDeliveryAddressPostcode
        {
            get => _selectedDeliveryAddressPostcode;
            private set
            {
                Set(ref _selectedDeliveryAddressPostcode, value);
            }
        }

        private string _customerName;
        public string CustomerName
        {
            get => _customerName;
            set
            {
                Set(ref _customerName, value);
                // Validity is recomputed on every edit. Whitespace matches the pattern, so "  " is
                // valid here but still blocks the command through the IsNullOrWhiteSpace check.
                CustomerNameValid = Regex.IsMatch(value, NameValidationRegex);
                RequestDeliveryCommand.RaiseCanExecuteChanged();

            }
        }

        /// <summary>
        /// Starts true so an untouched field shows no validation error.
        /// </summary>
        private bool _customerNameValid = true;

        public bool CustomerNameValid
        {
            get => _customerNameValid;
            set => Set(ref _customerNameValid, value);
        }


        private string _phoneNumber;
        public string PhoneNumber
        {
            get => _phoneNumber;
            set
            {
                Set(ref _phoneNumber, value);
                PhoneNumberValid = Regex.IsMatch(value, PhoneNumberValidationRegex);
                RequestDeliveryCommand.RaiseCanExecuteChanged();

            }
        }

        private bool _phoneNumberValid = true;

        public bool PhoneNumberValid
        {
            get => _phoneNumberValid;
            set => Set(ref _phoneNumberValid, value);
        }

        private bool _shouldDisplayNotes;
        public bool ShouldDisplayNotesSection
        {
            get => _shouldDisplayNotes;
            private set => Set(ref _shouldDisplayNotes, value);
        }

        private string _requestDeliveryButtonTitle;

        public string RequestDeliveryButtonTitle
        {
            get => _requestDeliveryButtonTitle;
            private set => Set(ref _requestDeliveryButtonTitle, value);
        }

        private bool _shouldDisplayErrorDisclaimer;
        public bool ShouldDisplayErrorDisclaimer
        {
            get => _shouldDisplayErrorDisclaimer;
            private set => Set(ref _shouldDisplayErrorDisclaimer, value);
        }

        private bool _didSuccessfullyBookDelivery;
        public bool DidSuccessfullyBookDelivery
        {
            get => _didSuccessfullyBookDelivery;
            private set => Set(ref _didSuccessfullyBookDelivery, value);
        }

        public string CancelButtonTitle => AppResources.Cancel;

        public string DeliveryTotalPriceText => AppResources.DeliveryTotalPriceText;

        public string AddressQuoteErrorStateTitle => AppResources.ErrorViewTitle;
        public string AddressQuoteErrorStateDetails => AppResources.BookDeliveryErrorMessage;
        public string AddressQuoteRequestLoadingText => AppResources.AddressQuoteRequestLoadingText;
        public string PendingPriceDisclaimerText => AppResources.PendingPriceDisclaimerText;

        public string AddNotesButtonTitle => AppResources.BookDeliveryAddNotes;

        public string NotesText => AppResources.BookDeliveryNotes;
        private string _currentNote;
        public string CurrentNote
        {
            get => _currentNote;
            set
            {
                Set(ref _currentNote, value);
                // The note is optional: an empty note matches, and only NoteValid takes part in
                // CanRequestDelivery. So NoteValid's setter, not this one, refreshes the command.
                NoteValid = Regex.IsMatch(value, NotesValidationRegex);
            }
        }

        private bool _noteValid = true;

        public bool NoteValid
        {
            get => _noteValid;
            set
            {
                Set(ref _noteValid, value);
                RequestDeliveryCommand.RaiseCanExecuteChanged();
            }
        }

        public string TermsAndConditionsInfo => AppResources.BookDeliveryTermsAndConditionsInfo;
        public string TermsAndConditionsButtonTitle => AppResources.TermsAndConditions;

        public string ErrorDisclaimerTitle => AppResources.GenericErrorTitle;
        public string ErrorDisclaimerMessage => AppResources.BookDeliveryDisclaimerErrorMessage;

        public string ErrorTransportTitle => AppResources.TransportCalculatorErrorTitle;
        public string ErrorTransportMessage => AppResources.TransportCalculatorErrorMessage;
        public string ErrorTransportButtonTitle => AppResources.TransportCalculatorErrorButtonTitle;
        public string CustomerServicePhoneNumber => AppResources.CustomerServicePhoneNumber;

        private bool _bookDeliveryRequestInProgress;

        public RelayCommand CancelCommand { get; }
        public RelayCommand ErrorButtonTappedCommand { get; }
        public RelayCommand AddressBookCommand { get; }
        public RelayCommand RequestDeliveryCommand { get; set; }
        public RelayCommand AddNotesCommand { get; set; }
        public RelayCommand ViewTermsAndConditionsCommand { get; set; }
        /// <summary>
        /// Null at first and sent as-is to the quote request. After each successful quote it is
        /// overwritten with the key the quote reports as selected.
        /// </summary>
        public string SelectedAddressKey { get; set; }

        public bool BookDeliveryRequestInProgress
        {
            get => _bookDeliveryRequestInProgress;
            private set
            {
                Set(ref _bookDeliveryRequestInProgress, value);
                // While a booking runs, the button shows the in-progress title and the command is
                // disabled through CanRequestDelivery.
                RequestDeliveryButtonTitle = value ? 
                    AppResources.RequestDeliveryInProgressButtonTitle
                    : AppResources.RequestDeliveryButtonTitle;
                RequestDeliveryCommand.RaiseCanExecuteChanged();
            }
        }

        private bool _hasTransportCalculatorError;

        public bool ShouldDisplayTransportCalculatorError
        {
            get => _hasTransportCalculatorError;
            private set => Set(ref _hasTransportCalculatorError, value);
        }

        private bool _termsAccepted;

        public BookDeliveryViewModel(BookDeliveryInput input,
            IDeliveriesService deliveriesService,
            IAnalyticsLogger analyticsLogger)
        {
            _input = input;
            _deliveriesService = deliveriesService;
            _analyticsLogger = analyticsLogger;

            CancelCommand = new RelayCommand(Dismiss, false);
            ErrorButtonTappedCommand = new RelayCommand(OnErrorButtonTapped, false);
            AddressBookCommand = new RelayCommand(OpenAddressBook, false);
            // The second delegate is CanRequestDelivery, which the command re-reads each time a
            // setter calls RaiseCanExecuteChanged.
            RequestDeliveryCommand = new RelayCommand(async () => await RequestDelivery(),
                () => CanRequestDelivery, false);
            AddNotesCommand = new RelayCommand(OnNotesTapped, false);
            ViewTermsAndConditionsCommand = new RelayCommand(OnTermsAndConditionsTapped, false);

            ViewState = new ViewState();
            // Gives the button its idle title, since the BookDeliveryRequestInProgress setter that
            // normally sets it has not run yet.
            RequestDeliveryButtonTitle = AppResources.RequestDeliveryButtonTitle;
        }

        public bool TermsAccepted
        {
            get => _termsAccepted;
            set
            {
                Set(ref _termsAccepted, value);
                RequestDeliveryCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Example: with an address, name "Jo", phone "0123", no note and terms accepted, this is
        /// true until a booking starts. It turns false again as soon as the phone gets a space.
        /// </summary>
        private bool CanRequestDelivery =>
                HasSelectedAddress
                && !string.IsNullOrWhiteSpace(CustomerName) && CustomerNameValid
                && !string.IsNullOrEmpty(PhoneNumber) && PhoneNumberValid
                && NoteValid
                && TermsAccepted
                && !BookDeliveryRequestInProgress;

        /// <summary>
        /// Called by the view when it appears. It logs the screen with the registration number,
        /// then loads the quote.
        /// </summary>
        public async void ViewWillAppear()
        {
            LogDeliveryDetailsViewWillAppear();
            await GetQuoteByAddress();
        }

        private void LogDeliveryDetailsViewWillAppear()
        {
            var customData = new Dictionary<string,string>
            {
                { RegistrationNumber, _input.RegistrationNumber },
            };

            _analyticsLogger.LogState(DeliveryDetailsScreenName, customData);
        }

        /// <summary>
        /// Hides any booking error and shows loading, then fetches the quote for SelectedAddressKey
        /// and copies price, address and key from it. A cancelled reauth is swallowed and leaves
        /// the view in Loading. The two error kinds both show the error state but set a flag that
        /// changes what the error button does.
        /// </summary>
        public virtual async System.Threading.Tasks.Task GetQuoteByAddress()
        {
            ShouldDisplayErrorDisclaimer = false;
            ViewState.CurrentState = ViewState.State.Loading;

            try
            {
                _quoteByAddress = await _deliveriesService.GetQuoteByAddress(
                    _input.SaleCode,
                    _input.SaleResultItemIdentifier,
                    SelectedAddressKey);

                // Fixed on the first successful quote only, so later address changes do not alter
                // the "prePop" analytics tag.
                if(!_hasPrepopulatedAddress.HasValue)
                    _hasPrepopulatedAddress = _quoteByAddress.SelectedAddress != null;


                // Example: Total null gives the pending text, so HasDeliveryPrice becomes false;
                // otherwise the amount is formatted for display.
                DeliveryPrice = _quoteByAddress.Total != null
                    ? MoneyAmountFormatter.FormatMoneyAmount(_quoteByAddress.Total)
                    : AppResources.PendingPriceText;

                // This setter also refreshes the request command, so a quote without a selected
                // address disables booking.
                HasSelectedAddress = _quoteByAddress.SelectedAddress != null;

                // When Addresses is non-empty but none of them has the SelectedAddress key,
                // FirstOrDefault returns null and the text falls back to an empty string. The
                // Postcode lookup that follows has the same rule.
                SelectedDeliveryAddress = _quoteByAddress.Addresses.Any() ? _quoteByAddress.Addresses
                    .FirstOrDefault(address => address.Key == _quoteByAddress.SelectedAddress)?.Value ?? string.Empty
                        : string.Empty;

                SelectedDeliveryAddressPostcode = _quoteByAddress.Addresses.Any() ? _quoteByAddress.Addresses
                    .FirstOrDefault(address => address.Key == _quoteByAddress.SelectedAddress)?.Postcode ?? string.Empty
                        : string.Empty;

                // Adopts the key the quote reports, so booking uses the address the price was
                // quoted for, even if it differs from the key requested.
                SelectedAddressKey = _quoteByAddress.SelectedAddress;

                ViewState.CurrentState = ViewState.State.Content;
            }
            catch (RequestCanceledDueToNoReauthException)
            {
                // Ignored
            }
            catch (ApiException)
            {
                // Generic failure: the error button then retries the quote (see
                // OnErrorButtonTapped).
                ShouldDisplayTransportCalculatorError = false;
                ViewState.CurrentState = ViewState.State.Error;
            }
            catch (DeliveriesService.TransportCalculatorException)
            {
                // Transport calculator failure: the error button then offers a phone call instead
                // of a retry.
                ShouldDisplayTransportCalculatorError = true;
                ViewState.CurrentState = ViewState.State.Error;
            }
        }

        /// <summary>
        /// Lets the caller set the booked flag from outside, for example when the screen is rebuilt
        /// after a booking.
        /// </summary>
        public void SetupWithState(bool didBookDelivery)
        {
            DidSuccessfullyBookDelivery = didBookDelivery;
        }

        /// <summary>
        /// Called when the address book returns. It stores the chosen key and whether the address
        /// is new, then fetches a fresh quote so price and address text match the new key.
        /// </summary>
        public async void SetupWithAddressResult(AddressBookViewModel.AddressResult addressResult)
        {
            SelectedAddressKey = addressResult.DeliveryAddress.Key;
            _wasAddressAdded = !addressResult.IsExistingAdress;
            await GetQuoteByAddress();
        }

        private void Dismiss()
        {
            NavigationService?.Dismiss();
        }

        private void OpenAddressBook()
        {
            LogAddressBookOpened();
            // Gives the address book the address list from the last loaded quote, together with
            // the sale code and vehicle identifier.
            var input = new AddressBookViewModel.Input
            {
                Addresses = _quoteByAddress.Addresses,
                SaleCode = _input.SaleCode,
                VehicleIdentifiers = _input.SaleResultItemIdentifier,
            };

            NavigationService?.NavigateToAddressBook(input);
        }

        private void LogAddressBookOpened()
        {
            // Logged as edit when the current quote already has a selected address, otherwise as
            // add.
            if (HasSelectedAddress) 
            {
                _analyticsLogger.LogAction(EditAddressActionName);
            }
            else
            { 
                _analyticsLogger.LogAction(AddAddressActionName);
            }
        }

        private void OnNotesTapped()
        {
            LogSpecialInstructionsAdded();
            // Only reveals the notes field; an entered note is sent with the booking, and an empty
            // one is allowed.
            ShouldDisplayNotesSection = true;
        }

        private void LogSpecialInstructionsAdded()
        {
            _analyticsLogger.LogAction(SpecialInstructionsActionName);
        }

        private void OnTermsAndConditionsTapped()
        {
            // Opens the terms link that came with the current quote.
            NavigationService?.NavigateToTermsAndConditionsWebPage(_quoteByAddress.DeliveryTermsAndConditionsURL);
        }

        private async System.Threading.Tasks.Task RequestDelivery()
        {
            try
            {
                // Clears any earlier failure notice and raises the in-progress flag, which
                // disables the command against a second tap.
                ShouldDisplayErrorDisclaimer = false;
                BookDeliveryRequestInProgress = true;
                BookDeliveryResponse response = await _deliveriesService.BookDeliveryAsync(
                    _quoteByAddress.QuoteId,
                    SelectedAddressKey,
                    CustomerName,
                    PhoneNumber,
                    CurrentNote);

                // A response that is not Success is turned into ApiException, so it takes the same
                // path as a failed call and shows the disclaimer.
                if (response.Status != ListResponseStatus.Success)
                {
                    throw new ApiException();
                }

                DidSuccessfullyBookDelivery = true;

                var deliverySummaryInput = new DeliverySummaryViewModel.DeliverySummaryInput
                {
                    BookingReference = response.Result,
                    VehicleDescription = _quoteByAddress.BranchesDetails.First().Vehicles.First().PrimaryDescription,
                    VehicleType = _input.VehicleType,
                    Address = SelectedDeliveryAddress,
                    Postcode = SelectedDeliveryAddressPostcode,
                    LocationName = VehicleLocation,
                    RegistrationNumber = _input.RegistrationNumber,
                    DeliveryCost = DeliveryPrice,
                    SaleDate = _input.SaleDate,
                    OutstandingBalance = _input.OutstandingBalance
                };

                NavigationService?.NavigateToDeliverySummary(deliverySummaryInput);
            }
            catch (ApiException)
            {
                ShouldDisplayErrorDisclaimer = true;
            }
            finally
            {
                // Runs on success and failure alike, restoring the button title and re-enabling
                // the command if the inputs still pass.
                BookDeliveryRequestInProgress = false;
            }

            // Reached after success and after an ApiException. The logged error flag comes from
            // ShouldDisplayErrorDisclaimer, which is true only on failure.
            LogDeliveryRequested();
        }

        private void LogDeliveryRequested()
        {
            var customData = new Dictionary<string, string>
            {
                    { RegistrationNumber, _input.RegistrationNumber },
                    { VehicleType, _input.VehicleType },
                    { HasError, ShouldDisplayErrorDisclaimer.ToString() },
                    { AddressInteraction, GetAddressInteractions() }
            };

            _analyticsLogger.LogState(RequestDeliveryActionName, customData);
        }

        /// <summary>
        /// Builds a comma-joined tag list. Example: an address prefilled by the first quote, then a
        /// new one added, gives "prePop,add". No prefill with an existing address picked gives
        /// "select". No prefill and no address book use gives "".
        /// </summary>
        private string GetAddressInteractions()
        {
            var addressInteractions = new List<string>();

            if (_hasPrepopulatedAddress.Value)
                addressInteractions.Add("prePop");

            if (_wasAddressAdded.HasValue)
            {
                if (_wasAddressAdded.Value)
                    addressInteractions.Add("add");
                else
                    addressInteractions.Add("select");
            }

            return string.Join(",", addressInteractions);
        }

        private async void OnErrorButtonTapped()
        {
            // One button with two roles: for a transport calculator error it logs and opens the
            // phone, otherwise it retries the quote.
            if (ShouldDisplayTransportCalculatorError)
            {
                LogContactMethod();
                NavigationService?.NavigateToPhone();
            }
            else
            {
                await GetQuoteByAddress();
            }
        }

        private void LogContactMethod()
        {
            // Sent under the shared error key with the value "phone" to record the chosen contact
            // method.
            var customData = new Dictionary<string, string>
                {
                    { HasError, "phone" },
                };

            _analyticsLogger.LogAction(ErrorActionName, customData);
        }
    }
}
