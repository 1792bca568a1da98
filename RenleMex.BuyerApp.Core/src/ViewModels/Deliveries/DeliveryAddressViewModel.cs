/*
 * Wraps one API DeliveryAddress for a selectable list, exposing its key, formatted text and
 * postcode alongside a bindable IsSelected flag.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using GalaSoft.MvvmLight;

namespace RenleMex.BuyerApp.Core.ViewModels.Deliveries
{
    public class DeliveryAddressViewModel : ViewModelBase
    {
        public DeliveryAddressViewModel(DeliveryAddress address)
        {
            Address = address;
        }

        public DeliveryAddress Address { get; }

        public bool IsSelected
        {
            get => _isSelected;
            set => Set(ref _isSelected, value);
        }

        /// <summary>
        /// Reads through to Address on each get, so a null address makes these getters throw
        /// NullReferenceException.
        /// </summary>
        public string AddressKey => Address.Key;

        public string FormattedAddressName => Address.Value;

        public string PostCode => Address.Postcode;

        private bool _isSelected;
    }
}
