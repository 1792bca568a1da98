/*
 * Fills the vehicle details screen's information sections from an InventoryDetails object: it
 * stores the details, builds sorted report items, and turns sale, service-history and
 * specification data into display strings and element view models. The Update*Section methods read
 * the stored InventoryDetails rather than a parameter, so it must be set before they run. The
 * service-history and specification updates replace their bound collections through Reset. Many
 * missing text values show as "-", and unrecognised vehicle types or colours fall back to default
 * icons. The refresh methods store new details, hand them to the bidding-info view model when one
 * exists, then reload bidding data.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Configuration;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using RenleMex.BuyerApp.Core.ViewModels.Search;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails.Bidding;
using RenleMex.BuyerApp.Core.Views.Navigation;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails
{
    public partial class VehicleDetailsViewModel :
        ViewModelBase,
        ISafeDisposable,
        BidConfirmationViewModel.IBidConfirmationListener,
        OpenInvoiceViewModel.IViewInvoiceViewModelListener,
        EnterLiveSaleViewModel.IEnterLiveSaleViewModelListener,
        BidNowConfirmationViewModel.IBidNowConfirmationViewModelListener,
        BuyNowConfirmationViewModel.IBuyNowSuccessListener
    {
        /// <summary>
        /// Stores the details and adds one report item per assessment category mapping entry;
        /// nothing is added when the mapping is null or empty.
        /// </summary>
        private void SetReportsInventoryDetails(InventoryDetails inventoryDetails)
        {
            InventoryDetails = inventoryDetails;
            // The guide pricing command's CanExecute is asked to re-evaluate now that
            // InventoryDetails has changed.
            GuidePricingCommand.RaiseCanExecuteChanged();

            // The null-conditional chain yields null when any link is missing, and comparing with
            // true turns that into false, so the loop only runs for a non-empty mapping.
            if (InventoryDetails?.VehicleDetails?.Assessment?.CategoryMapping?.Any() == true)
            {
                var items = new List<ReportItemViewModel>();
                foreach (var item in inventoryDetails.VehicleDetails.Assessment.CategoryMapping)
                {
                    items.Add(new ReportItemViewModel(item));
                }

                // The OrderBy sorts only this batch by Type before it is appended to ReportItems.
                ReportItems.AddRange(items.OrderBy(item => item.Type));
            }
        }

        /// <summary>
        /// True only when at least one price item has non-empty Information; null details, vehicle
        /// details or price items give false.
        /// </summary>
        private bool HasInformationAboutAtLeastOnePrice()
        {
            return InventoryDetails?.VehicleDetails?.PriceItems?.Any(priceItem => !string.IsNullOrEmpty(priceItem.Information)) == true;
        }

        /// <summary>
        /// As an async void method, it returns to its caller at the first await that does not
        /// complete synchronously, so the caller cannot wait for the bidding info to finish
        /// loading.
        /// </summary>
        private async void RefreshInventoryDetails(InventoryDetails inventoryDetails)
        {
            InventoryDetails = inventoryDetails;
            _biddingInfoViewModel?.UpdateInventoryDetails(inventoryDetails);
            // Runs after both the stored details and the bidding-info view model have been
            // updated.
            await LoadBiddingInfoAsync();
        }

        /// <summary>
        /// Same update steps as RefreshInventoryDetails, but awaitable: the cancellation token and
        /// sourceAction are passed straight to the proxy bidding load and its result is returned.
        /// </summary>
        private async Task<ProxyBiddingInfo> RefreshInventoryDetailsAsync(InventoryDetails inventoryDetails, CancellationToken cancellationToken, string sourceAction)
        {
            InventoryDetails = inventoryDetails;
            _biddingInfoViewModel?.UpdateInventoryDetails(inventoryDetails);
            return await LoadProxyBiddingInfoAsync(cancellationToken, sourceAction);
        }

        #region - Basic Info Section -

        public string SaleInformationTitle => AppResources.SaleInformationTitle;

        #endregion

        #region - Sale Section -

        public string SaleSectionTitle => AppResources.SaleSectionTitle;

        public string VehicleLocationTitle => AppResources.VehicleLocationTitle;

        /// <summary>
        /// Local sale name for display, or "-" once UpdateSaleInfoSection has run with a null or
        /// empty name.
        /// </summary>
        public string? SaleSection
        {
            get => _saleSection;
            private set => Set(ref _saleSection, value);
        }

        public string? VehicleLocation
        {
            get => _vehicleLocation;
            private set => Set(ref _vehicleLocation, value);
        }

        /// <summary>
        /// Requires InventoryDetails and its SaleDetails to be non-null, since both are
        /// dereferenced without null checks.
        /// </summary>
        private void UpdateSaleInfoSection()
        {
            SaleSection = string.IsNullOrEmpty(InventoryDetails.SaleDetails.LocalSaleName)
                ? "-"
                : InventoryDetails.SaleDetails.LocalSaleName;
            VehicleLocation = string.IsNullOrEmpty(InventoryDetails.SaleDetails.LocalSaleLocation)
                ? "-"
                : InventoryDetails.SaleDetails.LocalSaleLocation;
        }

        #endregion

        #region - Service History Section -

        public string ServiceHistorySectionTitle => AppResources.ServiceHistory;

        /// <summary>
        /// Formats the total and main-dealer service counts with a resource format string; a
        /// missing ServiceCount or a Total of zero or less gives "-".
        /// </summary>
        private string? NumberOfServices
        {
            get
            {
                if (InventoryDetails.VehicleDetails.ServiceHistory?.ServiceCount != null)
                {
                    var serviceCount = InventoryDetails.VehicleDetails.ServiceHistory?.ServiceCount;
                    // For example, a Total of 0 skips formatting and falls through to "-".
                    if (serviceCount.Total > 0)
                    {
                        return string.Format(AppResources.NumberOfServicesFormat, serviceCount.Total, serviceCount.MainDealer);
                    }
                }

                return "-";
            }
        }

        /// <summary>
        /// Gives "-" when there is no last service record.
        /// </summary>
        private string? LastService
        {
            get
            {
                if (InventoryDetails.VehicleDetails.ServiceHistory?.LastService != null)
                {
                    // When a last service exists but its Date is null, the null-conditional
                    // returns null here, not "-".
                    return InventoryDetails.VehicleDetails.ServiceHistory.LastService.Date?.ToString(DateFormat, CultureInfo.InvariantCulture);
                }

                return "-";
            }
        }

        /// <summary>
        /// A missing service history, last service or mileage is passed on as 0, so this value
        /// never takes the "-" placeholder itself.
        /// </summary>
        private string LastServiceMileage
        {
            get
            {
                return VehicleInformationFormatter.FormatMileage(InventoryDetails.VehicleDetails.ServiceHistory?.LastService?.Mileage ?? 0);
            }
        }

        /// <summary>
        /// Lists every mileage entry as "mileage (date)", joined by ", "; a null or empty list
        /// gives "-".
        /// </summary>
        private string? DvsaMileage
        {
            get
            {
                if (InventoryDetails.VehicleDetails?.AdditionalInformation?.MileageEntries!=null)
                {
                    var items = InventoryDetails.VehicleDetails?.AdditionalInformation?.MileageEntries;
                    if (items.Any())
                    {
                        // For example, two entries with mileages 12000 and 18500 produce "12000
                        // (date), 18500 (date)", each date written with DateFormat in the
                        // invariant culture.
                        return string.Join(", ", items.Select(entry => entry.Mileage + " (" + entry.CompletedDate.ToString(DateFormat, CultureInfo.InvariantCulture) + ")").ToList());
                    }
                }

                return "-";
            }
        }

        private string? AdditionalServiceNotes
        {
            get
            {
                if (!string.IsNullOrEmpty(InventoryDetails.VehicleDetails?.ServiceHistory?.Notes))
                {
                    return InventoryDetails.VehicleDetails?.ServiceHistory.Notes;
                }

                return "-";
            }
        }

        /// <summary>
        /// Builds seven elements from the stored details: the indicator and MOT entries come from
        /// vehicle description items looked up by key with a resource default, and the others pair
        /// a resource title with one of the computed values above.
        /// </summary>
        private void UpdateServiceHistorySection()
        {
            var serviceHistoryEntry = new VehicleDetailsElementViewModel(
                VehicleDetailsElementIconViewModel.ServiceHistory,
                InventoryDetails.VehicleDetails.VehicleDescriptionItems.GetDetailsItemOrDefault("ServiceHistoryIndicator", AppResources.ServiceHistory));
            var numberOfServicesEntry = new VehicleDetailsElementViewModel(
                VehicleDetailsElementIconViewModel.NumberOfServices,
                AppResources.NumberOfServices,
                value: NumberOfServices);
            var lastServiceEntry = new VehicleDetailsElementViewModel(
                VehicleDetailsElementIconViewModel.LastService,
                AppResources.LastService,
                value: LastService);
            var lastServiceMileageEntry = new VehicleDetailsElementViewModel(
                VehicleDetailsElementIconViewModel.LastServiceMileage,
                AppResources.LastServiceMileage,
                value: LastServiceMileage);
            var motExpiryEntry = new VehicleDetailsElementViewModel(
                VehicleDetailsElementIconViewModel.MotExpiry,
                InventoryDetails.VehicleDetails.VehicleDescriptionItems.GetDetailsItemOrDefault("MOTDate", AppResources.MotExpiry));
            var dsvaMileageEntry = new VehicleDetailsElementViewModel(
                VehicleDetailsElementIconViewModel.DvsaMileage,
                AppResources.DvsaMileage,
                value: DvsaMileage);
            var additionalServiceNotesEntry = new VehicleDetailsElementViewModel(
                VehicleDetailsElementIconViewModel.AdditionalServiceNotes,
                AppResources.AdditionalServiceNotes,
                value: AdditionalServiceNotes);

            // The first four entries go to the two-column layout and the remaining three to the
            // single-column layout; Reset replaces each collection's contents.
            ServiceHistoryTwoColumnEntries.Reset(new List<VehicleDetailsElementViewModel>
            {
                serviceHistoryEntry,
                numberOfServicesEntry,
                lastServiceEntry,
                lastServiceMileageEntry
            });

            ServiceHistorySingleColumnEntries.Reset(new List<VehicleDetailsElementViewModel>
            {
                motExpiryEntry,
                dsvaMileageEntry,
                additionalServiceNotesEntry
            });

            // Raised after both Reset calls, so anything bound to the single-column property
            // re-reads it when it already holds its three new entries.
            RaisePropertyChanged(nameof(ServiceHistorySingleColumnEntries));
        }

        #endregion

        #region - Sale Info Section -

        public string SoldPriceTitle => AppResources.SoldPriceLabel;

        /// <summary>
        /// These read Input on every access, so they reflect Input as it is when a binding reads
        /// them.
        /// </summary>
        public string? SoldPriceValue => Input.BidAmount;

        public string InvoiceTypeText => Input.InvoiceType.GetFormattedName();

        public PurchaseCellViewModel.InvoiceTypeViewModel InvoiceTypeVM => Input.InvoiceType.GetInvoiceTypeViewModel();

        #endregion

        #region - Specification Section -

        public string SpecificationSectionTitle => AppResources.VehicleDetailsSpecificationSectionTitle;

        /// <summary>
        /// Requires InventoryDetails and VehicleDetails to be non-null, since the first five
        /// entries dereference them directly; the null-conditional chains on the last three only
        /// cover missing additional information or emissions, in which case null is passed as the
        /// value.
        /// </summary>
        private void UpdateSpecificationSection()
        {
            var vehicleType = new VehicleDetailsElementViewModel(
                GetVehicleTypeIconViewModel(),
                AppResources.VehicleType,
                value: InventoryDetails.VehicleDetails.VehicleTypeDescription);
            var vehicleColor = new VehicleDetailsElementViewModel(
                GetVehicleColourIcon(),
                InventoryDetails.VehicleDetails.VehicleDescriptionItems.GetDetailsItemOrDefault("ColourManufacturer", AppResources.ManufacturerColour));
            var fuelType = new VehicleDetailsElementViewModel(
                VehicleDetailsElementIconViewModel.FuelType,
                InventoryDetails.VehicleDetails.VehicleDescriptionItems.GetDetailsItemOrDefault("FuelType", AppResources.FuelType));
            var transmission = new VehicleDetailsElementViewModel(
                VehicleDetailsElementIconViewModel.Transmission,
                InventoryDetails.VehicleDetails.VehicleDescriptionItems.GetDetailsItemOrDefault("Gearbox", AppResources.Transmission));
            var doorsNumber = new VehicleDetailsElementViewModel(
                VehicleDetailsElementIconViewModel.NumberOfDoors,
                InventoryDetails.VehicleDetails.VehicleDescriptionItems.GetDetailsItemOrDefault("NumberOfDoors", AppResources.NumberOfDoors));
            var numberOfKeys = new VehicleDetailsElementViewModel(
                VehicleDetailsElementIconViewModel.NumberOfKeys,
                AppResources.NumberOfKeys,
                value: InventoryDetails?.VehicleDetails?.AdditionalInformation?.NumberOfKeys);
            var co2Emissions = new VehicleDetailsElementViewModel(
                VehicleDetailsElementIconViewModel.CO2Emissions,
                AppResources.CO2Emissions,
                value: InventoryDetails?.VehicleDetails?.AdditionalInformation?.Emissions?.Co2);
            var noxEmissions = new VehicleDetailsElementViewModel(
                VehicleDetailsElementIconViewModel.NoxEmissions,
                AppResources.NoxEmissions,
                value: InventoryDetails?.VehicleDetails?.AdditionalInformation?.Emissions?.Nox);

            // The list order sets the order of the specification entries shown.
            SpecificationEntries.Reset(new List<VehicleDetailsElementViewModel>
            {
                vehicleType,
                vehicleColor,
                fuelType,
                transmission,
                doorsNumber,
                numberOfKeys,
                co2Emissions,
                noxEmissions
            });

            RaisePropertyChanged(nameof(SpecificationEntries));
        }

        /// <summary>
        /// Maps the vehicle type to an icon, ignoring case via ToLowerInvariant; for example
        /// "Motorcycle" becomes "motorcycle" and picks the motorbike icon.
        /// </summary>
        private VehicleDetailsElementIconViewModel GetVehicleTypeIconViewModel()
        {
            // A null VehicleType makes the switch input null, which matches no string arm and
            // falls to the car icon, as does any unlisted type.
            return InventoryDetails.VehicleDetails.VehicleType?.ToLowerInvariant() switch
            {
                "car" => VehicleDetailsElementIconViewModel.VehicleTypeCar,
                "caravan" => VehicleDetailsElementIconViewModel.VehicleTypeCaravan,
                "heavygoodsvehicle" => VehicleDetailsElementIconViewModel.VehicleTypeHGV,
                "lightcommercialvehicle" => VehicleDetailsElementIconViewModel.VehicleTypeLCV,
                "motorcycle" => VehicleDetailsElementIconViewModel.VehicleTypeMotorbike,
                "motorhome" => VehicleDetailsElementIconViewModel.VehicleTypeMotorhome,
                _ => VehicleDetailsElementIconViewModel.VehicleTypeCar,
            };
        }
        /// <summary>
        /// Maps the generic colour to an icon case-insensitively; a null or unlisted colour gives
        /// the unknown-colour icon.
        /// </summary>
        private VehicleDetailsElementIconViewModel GetVehicleColourIcon()
        {
            // Only the hyphenated spelling "multi-colour" (in any case) matches the multicolour
            // icon; for example "Multi-Colour" matches, while "multicolour" falls to unknown.
            return InventoryDetails.VehicleDetails.ColourGeneric?.ToLowerInvariant() switch
            {
                "beige" => VehicleDetailsElementIconViewModel.VehicleColourBeige,
                "black" => VehicleDetailsElementIconViewModel.VehicleColourBlack,
                "blue" => VehicleDetailsElementIconViewModel.VehicleColourBlue,
                "bronze" => VehicleDetailsElementIconViewModel.VehicleColourBronze,
                "brown" => VehicleDetailsElementIconViewModel.VehicleColourBrown,
                "cream" => VehicleDetailsElementIconViewModel.VehicleColourCream,
                "gold" => VehicleDetailsElementIconViewModel.VehicleColourGold,
                "green" => VehicleDetailsElementIconViewModel.VehicleColourGreen,
                "grey" => VehicleDetailsElementIconViewModel.VehicleColourGrey,
                "maroon" => VehicleDetailsElementIconViewModel.VehicleColourMaroon,
                "mauve" => VehicleDetailsElementIconViewModel.VehicleColourMauve,
                "multi-colour" => VehicleDetailsElementIconViewModel.VehicleColourMulticolour,
                "orange" => VehicleDetailsElementIconViewModel.VehicleColourOrange,
                "pink" => VehicleDetailsElementIconViewModel.VehicleColourPink,
                "purple" => VehicleDetailsElementIconViewModel.VehicleColourPurple,
                "red" => VehicleDetailsElementIconViewModel.VehicleColourRed,
                "silver" => VehicleDetailsElementIconViewModel.VehicleColourSilver,
                "turquoise" => VehicleDetailsElementIconViewModel.VehicleColourTurquoise,
                "unknown" => VehicleDetailsElementIconViewModel.VehicleColourUnknown,
                "violet" => VehicleDetailsElementIconViewModel.VehicleColourViolet,
                "white" => VehicleDetailsElementIconViewModel.VehicleColourWhite,
                "yellow" => VehicleDetailsElementIconViewModel.VehicleColourYellow,
                _ => VehicleDetailsElementIconViewModel.VehicleColourUnknown
            };
        }

        #endregion
    }
}
