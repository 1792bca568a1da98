/*
 * Backs the mileage and pricing cell in purchase details. Most of the text comes straight from the
 * view input. The cap price starts from the input, with "-" when it is empty, and is replaced by
 * the clean cap price once VehicleDetails is assigned. The all-prices command can run only when
 * those details hold at least one price item with information, and it then passes them to the
 * delegate.
 */
using System;
using System.Linq;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using RenleMex.BuyerApp.Core.Views.Navigation;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails
{
    public class VehicleDetailsMileageAndPricingCellViewModel : IPurchaseDetailsCellViewModel
    {
        private Api.Data.BuyerApi.VehicleDetails _vehicleDetails;
        private VehicleDetailsViewInput _input;
        private Action<Api.Data.BuyerApi.VehicleDetails> _allPricesTappedDelegate;

        internal VehicleDetailsMileageAndPricingCellViewModel(VehicleDetailsViewInput input, Action<Api.Data.BuyerApi.VehicleDetails> action = null)
        {
            _allPricesTappedDelegate = action;

            // Disabled until VehicleDetails is set, because the check reads null before then. A
            // null delegate makes the command do nothing.
            AllPricesTappedCommand = new RelayCommand(
                () => _allPricesTappedDelegate?.Invoke(VehicleDetails),
                canExecute: () => HasInformationAboutAtLeastOnePrice());

            _input = input;

            CapPriceValue = string.IsNullOrEmpty(_input.CapPriceValue) ? "-" : _input.CapPriceValue;
        }

        public PurchaseDetailsCellType CellType => PurchaseDetailsCellType.Pricing;
        public string CapPriceLabel => AppResources.CapPricesLabel;
        public string CapPriceValue { get; internal set; }
        public string AllPricingButtonLabel => AppResources.AllPricing;
        /// <summary>
        /// Reads the input, not the value set from VehicleDetails, so this does not change when the
        /// details arrive.
        /// </summary>
        public bool HasCapPriceValue => !string.IsNullOrEmpty(_input.CapPriceValue);
        public string MileageLabel => AppResources.MileageLabel;
        public string MileageValue => _input.Mileage;
        public string BidAmount => _input.BidAmount;
        public string SoldPriceLabel => AppResources.SoldPriceLabel;
        public string MileageWarrantyStatus => _input.MileageWarrantyStatus;
        public RelayCommand AllPricesTappedCommand { get; }
        internal Api.Data.BuyerApi.VehicleDetails VehicleDetails
        {
            get => _vehicleDetails;
            set
            {
                _vehicleDetails = value;
                // Replaces the input-based cap price or the "-" fallback.
                CapPriceValue = _vehicleDetails.CapClean().Information;
                // Makes bound buttons check canExecute again now that price items may exist.
                AllPricesTappedCommand.RaiseCanExecuteChanged();
            }
        }

        private bool HasInformationAboutAtLeastOnePrice()
        {
            // Comparing with true turns a null result into false. Null details, null PriceItems,
            // or items whose Information is all empty give false.
            return VehicleDetails?.PriceItems?.Any(priceItem => !string.IsNullOrEmpty(priceItem.Information)) == true;
        }
    }
}
