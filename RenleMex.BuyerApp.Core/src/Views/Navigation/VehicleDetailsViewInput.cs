/*
 * Gathers the vehicle, lot and sale values that the vehicle details view needs into one mutable
 * object. It can be built from any of four sources: an inventory summary, a search result, a
 * purchase, or live inventory details paired with user information. Each constructor copies its
 * fields straight across, derives display strings through VehicleInformationFormatter and resource
 * text, and gets the header view model and grade through factories and extension methods. The
 * constructors are internal while every property is publicly settable, so a holder of an instance
 * can still adjust it. No constructor sets ShouldEditProxy or AnalyticsLotSource.
 */
using System;
using System.Collections.Generic;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Data;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Resx;
using GalaSoft.MvvmLight.Helpers;


namespace RenleMex.BuyerApp.Core.Views.Navigation
{
    /// <summary>
    /// Each constructor fills a different subset of properties from its own source; fields a source
    /// lacks keep their defaults. InputType records which source built the instance.
    /// </summary>
    public class VehicleDetailsViewInput
    {
        /// <summary>
        /// Leaves every property at its default: null strings and references, false flags and
        /// DateTime.MinValue dates, including a null InputType. The caller must fill in whatever
        /// the view reads.
        /// </summary>
        internal VehicleDetailsViewInput()
        {
        }

        /// <summary>
        /// Reads from the vehicle, lot and sale sub-summaries, so all three must be non-null. This
        /// is the only source that supplies a non-null LotsAway or LotAwayType, or an IsNow other
        /// than false.
        /// </summary>
        internal VehicleDetailsViewInput(InventorySummary inventorySummary)
        {
            Description = inventorySummary.VehicleSummary.VehicleDescription;
            LotNumber = inventorySummary.LotSummary.LotNumber;
            // HasLotNumber is false for both a null and an empty lot number, so "" gives false and
            // "42" gives true. It must come after the LotNumber assignment because it reads that
            // property.
            HasLotNumber = !string.IsNullOrEmpty(LotNumber);
            // A missing mileage is passed as 0 to the formatter, along with "-" as its
            // placeholder.
            Mileage = VehicleInformationFormatter.FormatMileage(inventorySummary.VehicleSummary.MileageValue ?? 0, "-");
            // The localized unknown-mileage text is the fallback passed to the formatter. The
            // result is held in a local so it can be wrapped before it is stored.
            var mileageWarrantyStatus = VehicleInformationFormatter.FormatWarrantyStatus(inventorySummary.VehicleSummary.MileageWarranted, AppResources.UnknownMileage);
            // The warranty status is always wrapped in parentheses, e.g. "Warranted" becomes
            // "(Warranted)".
            MileageWarrantyStatus = $"({mileageWarrantyStatus})";
            RegistrationNumber = inventorySummary.VehicleSummary.RegistrationNumber;
            VehicleType = inventorySummary.VehicleSummary.VehicleType;
            // The master image is built from the lot summary's single image value, whereas the
            // search and live paths take it from an Images collection.
            MasterImage = Image.CreateMasterImageForUri(inventorySummary.LotSummary.MasterImage);
            SaleTypeName = inventorySummary.SaleSummary.SaleTypeName;
            CapPriceValue = inventorySummary.VehicleSummary.CapClean;
            Note = inventorySummary.LotSummary.LotNote;
            InventoryDetailsUrl = inventorySummary.VehicleSummary.DetailsUrl;
            SaleCode = inventorySummary.SaleSummary.SaleCode;
            LotsAway = inventorySummary.LotSummary.LotsAway;
            SaleLocation = inventorySummary.SaleSummary.SaleLocation;
            HallName = inventorySummary.SaleSummary.HallName;
            SaleDate = inventorySummary.SaleSummary.SaleDate;
            SaleEndDate = inventorySummary.SaleSummary.SaleEndDate;
            SaleChannel = inventorySummary.SaleSummary.SaleChannel;
            // Each source that sets a header uses its own factory entry or a fixed value; the
            // purchase path sets none and leaves HeaderViewModel null.
            HeaderViewModel = VehicleDetailsHeaderViewModelFactory.CreateFromInventorySummary(inventorySummary);
            IsNow = inventorySummary.LotSummary.IsNow;
            LotAwayType = inventorySummary.LotSummary.LotAwayType;
            // Items built from an inventory summary are always marked as tracked.
            IsTracked = true;
            Grade = inventorySummary.VehicleSummary.Grade.GetGradeForValue();
            // This source assigns a new empty list rather than copying report links, so
            // ReportLinks is never null on this path.
            ReportLinks = new List<ReportLink>();

            // Each constructor writes its own fixed InputType string, so code that branches on it
            // must match these exact strings.
            InputType = "InventorySummary";
        }

        /// <summary>
        /// saleFacets is optional, and when it is omitted AnalyticsAllFacets stays null. This is
        /// the only constructor that sets that property.
        /// </summary>
        internal VehicleDetailsViewInput(SearchResultsItem searchResultsItem, string saleFacets = null)
        {
            Description = searchResultsItem.PrimaryVehicleDescription;
            LotNumber = searchResultsItem.LotNumber;
            HasLotNumber = !string.IsNullOrEmpty(LotNumber);
            // Mileage is passed without a null fallback, unlike the inventory-summary and live
            // paths, which substitute 0.
            Mileage = VehicleInformationFormatter.FormatMileage(searchResultsItem.Mileage, "-");
            var mileageWarrantyStatus = VehicleInformationFormatter.FormatWarrantyStatus(searchResultsItem.MileageWarranted, AppResources.UnknownMileage);
            MileageWarrantyStatus = $"({mileageWarrantyStatus})";
            VehicleType = searchResultsItem.VehicleType;
            RegistrationNumber = searchResultsItem.Vrm;
            // The master image is taken from the item's Images collection through an extension
            // method, not from a single image value.
            MasterImage = searchResultsItem.Images.MasterImage();
            SaleTypeName = searchResultsItem.SaleType;
            CapPriceValue = searchResultsItem.CapClean;
            Note = searchResultsItem.UserNote;
            InventoryDetailsUrl = searchResultsItem.DetailsUrl;
            SaleCode = searchResultsItem.SaleCode;
            // LotsAway, IsNow and LotAwayType are set to null, false and null, the same values the
            // defaults would give; only the inventory-summary path fills them.
            LotsAway = null;
            SaleLocation = searchResultsItem.SaleLocation;
            HallName = searchResultsItem.HallName;
            SaleDate = searchResultsItem.SaleDate;
            SaleEndDate = searchResultsItem.SaleEndDate;
            SaleChannel = searchResultsItem.SaleChannel;
            HeaderViewModel = VehicleDetailsHeaderViewModelFactory.CreateFromSearchResultItem(searchResultsItem);
            IsNow = false;
            LotAwayType = null;
            // Unlike the inventory-summary path, the tracking state comes from the item itself.
            IsTracked = searchResultsItem.IsTracked;
            Grade = searchResultsItem.Grade.GetGradeForValue();
            ReportLinks = searchResultsItem.ReportUrls;

            InputType = "SearchResultItem";
            AnalyticsAllFacets = saleFacets;
        }

        /// <summary>
        /// This is the only source for InventoryId, BidTimestamp, the invoice and delivery fields,
        /// BidAmount and PurchaseDetails. It leaves CapPriceValue, Note, InventoryDetailsUrl,
        /// HallName, SaleEndDate, HeaderViewModel and IsTracked at their defaults, so a
        /// purchase-built view sees nulls, false and DateTime.MinValue there.
        /// </summary>
        internal VehicleDetailsViewInput(PurchaseItem purchaseItem)
        {
            // Bundles six registration and specification fields from the purchase into their own
            // object, which no other constructor creates.
            PurchaseDetails = new PurchaseDetails
            {
                DateRegistered = purchaseItem.DateRegistered,
                FuelType = purchaseItem.FuelType,
                GearboxType = purchaseItem.GearboxType,
                BodyColour = purchaseItem.BodyColour,
                NumberOfDoors = purchaseItem.NumberOfDoors,
                VatType = purchaseItem.VatType
            };
            Description = purchaseItem.PrimaryVehicleDescription;
            LotNumber = purchaseItem.LotNumber;
            InventoryId = purchaseItem.InventoryId;
            BidTimestamp = purchaseItem.BidTimestamp;
            VehicleType = purchaseItem.VehicleType;
            DeliveryStatus = purchaseItem.DeliveryStatus;
            Invoice = purchaseItem.Invoice;
            InvoiceType = purchaseItem.InvoiceType;
            InvoiceTypeRaw = purchaseItem.InvoiceTypeRaw;
            SaleResultItemIdentifier = purchaseItem.SaleResultItemIdentifier;
            IsCentralOffsiteLocation = purchaseItem.IsCentralOffsiteLocation;
            // This must come after the LotNumber assignment above because it reads that property.
            HasLotNumber = !string.IsNullOrEmpty(LotNumber);
            Mileage = VehicleInformationFormatter.FormatMileage(purchaseItem.Mileage, "-");
            // The purchase description is used as it stands, without the unknown-mileage fallback
            // that the other constructors apply.
            MileageWarrantyStatus = $"({purchaseItem.MileageWarrantedDescription})";
            RegistrationNumber = purchaseItem.Vrm;
            MasterImage = Image.CreateMasterImageForUri(purchaseItem.MasterImageUrl);
            SaleTypeName = purchaseItem.SaleType;
            // Prefixes the unit with the bid formatted as a whole number with group separators,
            // e.g. 12345.6 becomes "12,346" after the unit, using the current culture.
            BidAmount = AppResources.PriceRangeUnitOfMeasure + string.Format("{0:n0}", purchaseItem.BidAmount);
            SaleCode = purchaseItem.SaleCode;
            LotsAway = null;
            // SaleLocation comes from the purchase's Location. Only the sale date is copied;
            // SaleEndDate keeps its default.
            SaleLocation = purchaseItem.Location;
            SaleDate = purchaseItem.SaleDate;
            SaleChannel = purchaseItem.SaleChannel;
            IsNow = false;
            LotAwayType = null;
            Grade = purchaseItem.Grade.GetGradeForValue();
            ReportLinks = purchaseItem.Reports;

            InputType = "PurchaseItem";
        }

        /// <summary>
        /// Splits the input into two parts. The live inventory details supply the vehicle, lot and
        /// sale fields, and the interest information supplies Note and IsTracked, so both parts
        /// must be non-null.
        /// </summary>
        internal VehicleDetailsViewInput(LiveInventoryDetailsWithUserInformation liveInventoryDetailsWithUserInformation)
        {
            var liveInventoryDetails = liveInventoryDetailsWithUserInformation.LiveInventoryDetails;
            var inventoriesInterestItemInformation = liveInventoryDetailsWithUserInformation.InventoriesInterestItemInformation;
            Description = liveInventoryDetails.PrimaryVehicleDescription;
            LotNumber = liveInventoryDetails.LotNumber;
            HasLotNumber = !string.IsNullOrEmpty(LotNumber);
            // As with inventory summaries, a null mileage becomes 0 before formatting.
            Mileage = VehicleInformationFormatter.FormatMileage(liveInventoryDetails.Mileage ?? 0, "-");
            var mileageWarrantyStatus = VehicleInformationFormatter.FormatWarrantyStatus(liveInventoryDetails.MileageWarranted, AppResources.UnknownMileage);
            MileageWarrantyStatus = $"({mileageWarrantyStatus})";
            // Assessment, LocalSaleName and LocalSaleLocation are filled only on this live
            // inventory path.
            Assessment = liveInventoryDetails.Assessment;
            RegistrationNumber = liveInventoryDetails.Vrm;
            MasterImage = liveInventoryDetails.Images.MasterImage();
            SaleTypeName = liveInventoryDetails.SaleName;
            CapPriceValue = liveInventoryDetails.CapClean;
            Note = inventoriesInterestItemInformation.Note;
            InventoryDetailsUrl = liveInventoryDetails.DetailsUrl;
            SaleCode = liveInventoryDetails.SaleCode;
            // The local is always null, so LotsAway ends up null, as on the search and purchase
            // paths.
            int? lotsAway = null;
            LotsAway = lotsAway;
            SaleLocation = liveInventoryDetails.SaleLocation;
            LocalSaleName = liveInventoryDetails.LocalSaleName;
            LocalSaleLocation = liveInventoryDetails.LocalSaleLocation;
            HallName = liveInventoryDetails.HallName;
            SaleDate = liveInventoryDetails.SaleDate;
            // Live inventory gets the Unknown header, and its grade uses the non-null grade
            // lookup.
            HeaderViewModel = VehicleDetailsHeaderViewModel.Unknown;
            IsNow = false;
            LotAwayType = null;
            // The tracking state comes from the user's interest information, not from the
            // inventory details.
            IsTracked = inventoriesInterestItemInformation.IsTracked;
            Grade = liveInventoryDetails.CosmeticGrade.GetNonNullGradeForValue();
            ReportLinks = liveInventoryDetails.ReportUrls;
            // EVBatteryGrade is null when no additional information is present.
            EVBatteryGrade = liveInventoryDetails.AdditionalInformation?.EVBatteryGrade;

            // Setting VehicleType after InputType has no effect on the result, because both are
            // independent property sets. SaleEndDate and SaleChannel are never set on this path
            // and keep their defaults.
            InputType = "LiveInventoryDetailsWithUserInformation";
            VehicleType = liveInventoryDetails.VehicleType;
        }

        public string Description { get; set; }
        public string LotNumber { get; set; }
        public bool HasLotNumber { get; set; }
        public string Mileage { get; set; }
        public string MileageWarrantyStatus { get; set; }
        public string RegistrationNumber { get; set; }
        public VehicleAssessment Assessment { get; set; }
        public Image MasterImage { get; set; }
        public string SaleTypeName { get; set; }
        public string VehicleType { get; set; }
        public string CapPriceValue { get; set; }
        public string InventoryId { get; set; }
        public string BidTimestamp { get; set; }
        public string Note { get; set; }
        public string InventoryDetailsUrl { get; set; }
        public string SaleCode { get; set; }
        /// <summary>
        /// This stays null unless the inventory-summary source provides a value.
        /// </summary>
        public int? LotsAway { get; set; }
        public string SaleLocation { get; set; }
        public string LocalSaleName { get; set; }
        public string LocalSaleLocation { get; set; }
        public string HallName { get; set; }
        /// <summary>
        /// SaleDate and SaleEndDate are non-nullable, so a source that omits one leaves
        /// DateTime.MinValue rather than null.
        /// </summary>
        public DateTime SaleDate { get; set; }
        public DateTime SaleEndDate { get; set; }
        public SaleChannel SaleChannel { get; set; }
        public VehicleDetailsHeaderViewModel HeaderViewModel { get; set; }
        public bool IsNow { get; set; }
        public string SaleResultItemIdentifier { get; set; }
        public bool IsCentralOffsiteLocation { get; set; }
        public Invoice Invoice { get; set; }
        public string InvoiceTypeRaw { get; set; }
        public InvoiceType InvoiceType { get; set; }
        public DeliveryStatus DeliveryStatus { get; set; }
        public LotAwayType? LotAwayType { get; set; }
        public bool IsTracked { get; set; }
        public Grade? Grade { get; set; }
        public List<ReportLink> ReportLinks { get; set; }
        public Api.Data.BuyerApi.EVBatteryGrade EVBatteryGrade { get; set; }
        public string BidAmount { get; set; }
        public PurchaseDetails PurchaseDetails { get; set; }
        /// <summary>
        /// No constructor sets this, so it stays false unless a caller changes it.
        /// </summary>
        public bool ShouldEditProxy { get; set; }

        /// <summary>
        /// Holds one of the four source strings written by the constructors, or null after the
        /// parameterless constructor.
        /// </summary>
        public string InputType { get; set; }
        public string AnalyticsLotSource { get; set; }
        public string AnalyticsAllFacets { get; set; }
    }
}
