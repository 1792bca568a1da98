/*
 * Drives a screen where the user looks up delivery addresses by postcode, picks one and saves it.
 * The refresh, search and retry commands all go through FetchAddressesAsync, which reloads
 * Addresses from the deliveries service using Postcode plus the sale code and vehicle identifiers
 * held in the input, then switches between the address list and an error panel. Choosing an item
 * through SelectedAddress enables the add command, which saves the address and hands it back
 * through NavigationService. Loading state, error flags and selection are kept in fields whose
 * setters raise change notifications for the display properties that depend on them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.Collections;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Analytics;

namespace RenleMex.BuyerApp.Core.ViewModels.Deliveries
{
    public class AddAddressViewModel : ViewModelBase
    {
        /// <summary>
        /// Analytics action names: search and refresh pass theirs to FetchAddressesAsync, while
        /// retry passes none and so its fetch is not logged.
        /// </summary>
        const string ConfirmNewAddressActionName = "new-address-confirmation";

        const string SearchPostcodeActionName = "search-postcode";

        const string RefreshAddressesActionName = "refresh-address";

        /// <summary>
        /// Key of the extra analytics property holding the fetch outcome, sent as the bool's text,
        /// for example "True" when the fetch failed.
        /// </summary>
        const string HasError = "error";

        readonly IDeliveriesService _deliveriesService;

        DeliveryAddressViewModel _selectedAddress;

        private readonly IAnalyticsLogger _analyticsLogger;

        AddressBookViewModel.Input _input;

        bool _addressListLoading;

        bool _displayAddressSection;

        bool _displayTryAgain;

        bool _displayErrorView;

        string _errorText;

        string _errorTitle;

        string _postcode;

        void LogConfirmedNewAddress()
        {
            _analyticsLogger.LogAction(ConfirmNewAddressActionName);
        }

        /// <summary>
        /// Logs a fetch under the given action name with one extra property saying whether it
        /// failed.
        /// </summary>
        void LogFetchAddressAction(string baseActionName, bool hasError)
        {
            var extraProperties = new Dictionary<string, string>
            {
                { HasError, hasError.ToString() }
            };

            _analyticsLogger.LogAction(baseActionName, extraProperties);
        }

        public AddAddressViewModel(IDeliveriesService deliveriesService, AddressBookViewModel.Input input, IAnalyticsLogger analyticsLogger)
        {
            Addresses = new SmartObservableCollection<DeliveryAddressViewModel>();
            _deliveriesService = deliveriesService;
            _analyticsLogger = analyticsLogger;
            _input = input;

            RefreshCommand = new RelayCommand(async () =>
            {
                await FetchAddressesAsync(RefreshAddressesActionName);
            });

            SearchPostcodeCommand = new RelayCommand(async () =>
            {
                await FetchAddressesAsync(SearchPostcodeActionName);
            });

            // The second argument enables the button only while nothing is loading and an address
            // is selected; the setters of SelectedAddress and AddressListIsLoading ask the command
            // to re-check this.
            AddNewAddressCommand = new RelayCommand(async () =>
            {
                await AddNewAddress();
            }, AddNewAddressEnabled);

            BackCommand = new RelayCommand(Dismiss);

            RetryCommand = new RelayCommand(async () =>
            {
                await FetchAddressesAsync();
            });
        }

        /// <summary>
        /// Assigned from outside after construction; every use goes through ?., so without a
        /// navigation service, dismissing and returning a saved address do nothing.
        /// </summary>
        public INavigationService NavigationService { get; set; }

        public string Title => AppResources.AddAddressTitle;

        public string PostcodeTitle => AppResources.PostcodeTitle;

        public string SelectAddressTitle => AppResources.SelectNewAddressTitle;

        public string MandatorySymbolPlaceholder => AppResources.MandatorySymbolPlaceholder;

        public string RefreshButtonTitle => AppResources.RefreshButtonTitle;

        /// <summary>
        /// Shows the loading title while a fetch runs; the AddressListIsLoading setter raises the
        /// change for this property.
        /// </summary>
        public string AddAddressButtonTitle => AddressListIsLoading ? AppResources.AddAddressLoadingButtonTitle : AppResources.AddAddressButtonTitle;

        public string BackButtonTitle => AppResources.AddAddressBackButtonTitle;

        public string ErrorTitle
        {
            get
            {
                return _errorTitle;
            }
            private set
            {
                // Set returns true only when the value actually changed, so the dependent
                // notification is sent only then.
                if (Set(ref _errorTitle, value))
                {
                    RaisePropertyChanged(() => ShouldDisplayErrorView);
                }
            }
        }

        public string ErrorText
        {
            get
            {
                return _errorText;
            }
            set
            {
                Set(ref _errorText, value);
            }
        }

        public string TryAgainButtonTitle => AppResources.TryAgain;

        public RelayCommand AddNewAddressCommand { get; }

        public RelayCommand RefreshCommand { get; }

        public RelayCommand SearchPostcodeCommand { get; }

        public RelayCommand BackCommand { get; }

        public RelayCommand RetryCommand { get; }

        public SmartObservableCollection<DeliveryAddressViewModel> Addresses { get; }

        public DeliveryAddressViewModel SelectedAddress
        {
            get
            {
                return _selectedAddress;
            }

            // Clears IsSelected on the previous address before flagging the new one, so selecting
            // B after A leaves only B flagged; assigning null just clears the old flag.
            set
            {
                if (_selectedAddress != null)
                {
                    _selectedAddress.IsSelected = false;
                }

                _selectedAddress = value;
                if (_selectedAddress != null)
                {
                    _selectedAddress.IsSelected = true;
                }
                AddNewAddressCommand.RaiseCanExecuteChanged();
            }
        }

        public string Postcode
        {
            get
            {
                return _postcode;
            }
            set
            {
                Set(ref _postcode, value);
            }
        }

        public bool AddressListIsLoading
        {
            get
            {
                return _addressListLoading;
            }
            private set
            {
                if (Set(ref _addressListLoading, value))
                {
                    RaisePropertyChanged(() => AddAddressButtonTitle);
                    AddNewAddressCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool ShouldDisplayErrorView
        {
            get
            {
                return _displayErrorView;
            }
            private set
            {
                if (Set(ref _displayErrorView, value))
                {
                    RaisePropertyChanged(() => ShouldDisplayRefresh);
                }
            }
        }

        public bool ShouldDisplayTryAgain
        {
            get
            {
                return _displayTryAgain;
            }
            set
            {
                Set(ref _displayTryAgain, value);
            }
        }

        /// <summary>
        /// Computed, so the setters of both ShouldDisplayAddressSection and ShouldDisplayErrorView
        /// raise its change.
        /// </summary>
        public bool ShouldDisplayRefresh => !ShouldDisplayAddressSection || !ShouldDisplayErrorView;

        public bool ShouldDisplayAddressSection
        {
            get
            {
                return _displayAddressSection;
            }
            private set
            {
                if (Set(ref _displayAddressSection, value))
                {
                    RaisePropertyChanged(() => ShouldDisplayRefresh);
                }
            }
        }

        /// <summary>
        /// Reloads the list for the current Postcode. The list and selection are cleared first, so
        /// the add command is disabled during the call, and the error view is hidden. An empty
        /// result is not a failure: it hides the address section and shows a no-match message
        /// without try-again. hasError stays true unless the service call and list update both
        /// complete. The outcome is logged in the finally block, only when an action name is given.
        /// </summary>
        public virtual async Task FetchAddressesAsync(string logActionName = null)
        {
            Addresses.Clear();
            SelectedAddress = null;

            var hasError = true;
            ShouldDisplayErrorView = false;

            try
            {
                AddressListIsLoading = true;
                // Each returned address is wrapped in a DeliveryAddressViewModel, and the
                // collection is replaced through Reset.
                var addresses = (await _deliveriesService.FetchAddressesAsync(Postcode, _input.SaleCode, _input.VehicleIdentifiers)).Select(address => new DeliveryAddressViewModel(address)).ToList();
                Addresses.Reset(addresses);
                if (Addresses.Any())
                {
                    ShouldDisplayAddressSection = true;
                }
                else
                {
                    ShouldDisplayAddressSection = false;
                    DisplayErrorView(AppResources.AddressListNoMatchingResultsTitle, AppResources.AddressListNoMatchingResultsText, false);
                }
                hasError = false;
            }
            catch (RequestCanceledDueToNoReauthException)
            {
                // do nothing because there wont be any forward momentum unless a login is done. Any errors displayed would be wrong
                // for such an occassion, and such expectation is that a logged view is shown
            }
            catch (ApiResponseException exception)
            {
                // A 400 response shows the generic error without try-again; any other status, or a
                // missing HttpResponse, offers try-again.
                ShouldDisplayAddressSection = false;
                if (exception.HttpResponse?.StatusCode == System.Net.HttpStatusCode.BadRequest)
                {
                    DisplayErrorView(AppResources.GenericErrorTitle, AppResources.GenericErrorText, false);
                }
                else
                {
                    DisplayErrorView(AppResources.GenericErrorTitle, AppResources.GenericErrorText, true);
                }
            }
            catch (ApiException)
            {
                // Other API failures offer try-again and leave ShouldDisplayAddressSection as it
                // was.
                DisplayErrorView(AppResources.GenericErrorTitle, AppResources.GenericErrorText, true);
            }
            finally
            {
                // The finally block runs on every path, including the no-reauth case, so the add
                // button's title and enabled state always leave the loading state.
                AddressListIsLoading = false;
                if (!string.IsNullOrEmpty(logActionName))
                    LogFetchAddressAction(logActionName, hasError);
            }
        }

        /// <summary>
        /// Logs the confirmation before calling the service, so the action is recorded even when
        /// saving fails. Reads SelectedAddress without a null check; through AddNewAddressCommand
        /// it only runs when an address is selected. On success the chosen address goes back marked
        /// as not existing. On an API failure the generic error shows without try-again and the
        /// screen stays open.
        /// </summary>
        public async Task AddNewAddress()
        {
            LogConfirmedNewAddress();

            try
            {
                await _deliveriesService.AddAddress(SelectedAddress.PostCode, SelectedAddress.AddressKey);
                NavigationService?.DismissWithAddress(new AddressBookViewModel.AddressResult(_selectedAddress.Address, false));
            }
            catch (ApiException)
            {
                DisplayErrorView(AppResources.GenericErrorTitle, AppResources.GenericErrorText, false);
            }
        }

        /// <summary>
        /// Turns on the error panel with the given texts; the last argument decides whether the
        /// try-again button shows.
        /// </summary>
        void DisplayErrorView(string errorTitle, string errorText, bool shouldDisplayTryAgain)
        {
            ShouldDisplayErrorView = true;
            ErrorTitle = errorTitle;
            ErrorText = errorText;
            ShouldDisplayTryAgain = shouldDisplayTryAgain;
        }

        void Dismiss()
        {
            NavigationService?.Dismiss();
        }

        bool AddNewAddressEnabled()
        {
            return !AddressListIsLoading && SelectedAddress != null;
        }

        /// <summary>
        /// Implemented outside this class to close the screen, either handing back the saved
        /// address or just dismissing.
        /// </summary>
        public interface INavigationService
        {
            void DismissWithAddress(AddressBookViewModel.AddressResult addressResult);

            void Dismiss();
        }
    }
}
