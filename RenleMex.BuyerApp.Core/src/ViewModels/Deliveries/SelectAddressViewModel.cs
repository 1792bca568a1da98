/*
 * Lets the user pick one of the delivery addresses passed in, add a new one, confirm the choice or
 * go back. The constructor wraps each address in a DeliveryAddressViewModel, selects the first one
 * and fills Addresses. The SelectedAddress setter clears the previous item's IsSelected flag
 * before setting the new one, so at most one flag is set at a time. Every navigation goes through
 * the settable NavigationService. While it is null, the commands do nothing, except that
 * confirming still logs its analytics action.
 */
using System.Linq;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Resx;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.Deliveries
{
    public class SelectAddressViewModel : ViewModelBase
    {
        private const string ConfirmExistingAddressSelectedActionName = "existing_address_confirmation";
        private DeliveryAddressViewModel _selectedAddress;
        private IAnalyticsLogger _analyticsLogger;

        public SelectAddressViewModel(AddressBookViewModel.Input input, IAnalyticsLogger analyticsLogger)
        {
            _analyticsLogger = analyticsLogger;
            Addresses = new SmartObservableCollection<DeliveryAddressViewModel>();
            // ToList makes a single set of instances, so the item selected below is the same
            // object shown in Addresses.
            var addressViewModels = input.Addresses.Select(it => new DeliveryAddressViewModel(it)).ToList();
            // Requires at least one address: an empty input throws ArgumentOutOfRangeException.
            SelectedAddress = addressViewModels[0];
            Addresses.Reset(addressViewModels);

            AddAddressCommand = new RelayCommand(AddAddressTapped);
            ConfirmAddressCommand = new RelayCommand(ConfirmAddressTapped);
            BackCommand = new RelayCommand(BackTapped);
        }

        private void LogConfirmSelectedAddress()
        {
            _analyticsLogger.LogAction(actionName: ConfirmExistingAddressSelectedActionName);
        }

        public interface INavigationService
        {
            void NavigateToAddAddress();
            void DismissWithAddress(AddressBookViewModel.AddressResult result);
            void Dismiss();
        }

        public INavigationService NavigationService { get; set; }
        public SmartObservableCollection<DeliveryAddressViewModel> Addresses { get; }
        public DeliveryAddressViewModel SelectedAddress
        {
            get => _selectedAddress;
            set
            {
                // Null is ignored, so once an address is chosen the selection can change but can
                // never be cleared.
                if (value == null) return;
                if (_selectedAddress != null)
                    _selectedAddress.IsSelected = false;

                _selectedAddress = value;
                if (_selectedAddress != null)
                    _selectedAddress.IsSelected = true;
            }
        }

        public string Title => AppResources.SelectAddressTitle;
        public string AddNewAddressButtonTitle => AppResources.SelectAddressAddAddressButtonTitle;
        public string ConfirmButtonText => AppResources.SelectAddressConfirmButtonTitle;
        public string CancelButtonText => AppResources.SelectAddressCancelButtonTitle;

        public RelayCommand AddAddressCommand { get; }
        public RelayCommand ConfirmAddressCommand { get; }
        public RelayCommand BackCommand { get; }

        private void AddAddressTapped()
        {
            NavigationService?.NavigateToAddAddress();
        }

        private void ConfirmAddressTapped()
        {
            LogConfirmSelectedAddress();
            // Logs the analytics action before dismissing, then returns the underlying Address of
            // the current selection along with the flag true.
            NavigationService?.DismissWithAddress(new AddressBookViewModel.AddressResult(_selectedAddress.Address, true));
        }

        private void BackTapped()
        {
            NavigationService?.Dismiss();
        }
    }
}
