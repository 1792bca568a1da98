/*
 * Describes a search response and related payloads, all filled by Newtonsoft.Json from the
 * camel-case keys named in JsonProperty. SearchResults carries the total count, links, sort
 * options and the SearchResultsItem entries. Items and condition summaries keep some values as raw
 * strings and turn them into enums through computed properties on every read. The factories at the
 * end match text regardless of case and fall back to Unknown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenleMex.ApiClient.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;


namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    public class SearchResults
    {
        /// <summary>
        /// Copied as sent from totalResults; nothing here ties it to the number of entries in
        /// Items.
        /// </summary>
        [JsonProperty("totalResults")]
        public int TotalResults { get; set; }
        
        [JsonProperty("links")]
        public IList<Link> Links { get; set; }
        
        /// <summary>
        /// Left null when the items key is absent, because nothing here initialises the list.
        /// </summary>
        [JsonProperty("items")]
        public IList<SearchResultsItem> Items { get; set; }
        
        [JsonProperty("sortOptions")]
        public SortOptions SortOptions { get; set; }
    }
    
    
    public class SearchResultsItem
    {
        [JsonProperty("vrm")]
        public string Vrm { get; set; }
        
        [JsonProperty("saleCode")]
        public string SaleCode { get; set; }
        
        /// <summary>
        /// saleDate and saleEndDate are non-nullable DateTime, so a JSON null for either makes
        /// deserialization throw, while a missing key leaves DateTime.MinValue.
        /// </summary>
        [JsonProperty("saleDate")]
        public DateTime SaleDate { get; set; }

        [JsonProperty("saleEndDate")]
        public DateTime SaleEndDate { get; set; }

        [JsonProperty("saleLocation")]
        public string SaleLocation { get; set; }

        [JsonProperty("hallName")]
        public string HallName { get; set; }

        [JsonProperty("saleType")]
        public string SaleType { get; set; }


        [JsonProperty("vehicleType")]
        public string VehicleType { get; set; }

        [JsonProperty("primaryVehicleDescription")]
        public string PrimaryVehicleDescription { get; set; }

        [JsonProperty("make")]
        public string Make { get; set; }

        [JsonProperty("model")]
        public string Model { get; set; }

        [JsonProperty("engineCapacity")]
        public string EngineCapacity { get; set; }

        [JsonProperty("derivative")]
        public string Derivative { get; set; }

        [JsonProperty("bodyType")]
        public string BodyType { get; set; }

        [JsonProperty("mileageWarranted")]
        public string MileageWarranted { get; set; }

        /// <summary>
        /// Unlike the string-typed fields around it, this is an int, so a null or non-numeric JSON
        /// value makes deserialization throw.
        /// </summary>
        [JsonProperty("mileage")]
        public int Mileage { get; set; }

        [JsonProperty("capClean")]
        public string CapClean { get; set; }

        [JsonProperty("grade")]
        public string Grade { get; set; }

        [JsonProperty("reportUrls")]
        public List<ReportLink> ReportUrls { get; set; }

        [JsonProperty("isTracked")]
        public bool IsTracked { get; set; }

        [JsonProperty("userNote")]
        public string UserNote { get; set; }

        [JsonProperty("detailsUrl")]
        public string DetailsUrl { get; set; }

        [JsonProperty("images")]
        public List<Image> Images { get; set; }

        [JsonProperty("lotNumber")]
        public string LotNumber { get; set; }

        [JsonProperty("isRecentlyAdded")]
        public bool IsRecentlyAdded { get; set; }

        /// <summary>
        /// Raw saleChannel text; the SaleChannel property converts it when read.
        /// </summary>
        [JsonProperty("saleChannel")]
        public string SaleChannelRaw { get; set; }

        [JsonProperty("numberOfOwners")]
        public string NumberOfOwners { get; set; }

        [JsonProperty("fuelType")]
        public string FuelType { get; set; }

        [JsonProperty("transmission")]
        public string Transmission { get; set; }

        [JsonProperty("serviceHistoryType")]
        public string ServiceHistoryType { get; set; }

        [JsonProperty("logBookStatus")]
        public bool LogBookStatus  { get; set; }

        [JsonProperty("assessment")]
        public VehicleAssessment Assessment { get; set; }

        [JsonProperty("hpi")]
        public HpiSpecCheck Hpi { get; set; }
        
        
        /// <summary>
        /// Recomputed on every read by SaleChannelFactory.FromRaw from SaleChannelRaw. It has no
        /// setter, so JSON never fills it.
        /// </summary>
        public SaleChannel SaleChannel => SaleChannelFactory.FromRaw(SaleChannelRaw);
        
        [JsonProperty("buyNowPrice")]
        public string BuyNowPrice { get; set; }

        /// <summary>
        /// Gives the ImageUri of the first image whose IsMasterImage is true. With images A (not
        /// master), B (master, "b.jpg") and C (master), the result is "b.jpg". A null Images list,
        /// no flagged image or a null ImageUri each give an empty string, never null. JsonIgnore
        /// keeps the property out of serialized output.
        /// </summary>
        [JsonIgnore]
        public string MasterImageUri => Images?.FirstOrDefault(image => image.IsMasterImage)?.ImageUri ?? string.Empty;

        [JsonProperty("inventoryData")]
        public InventoryData InventoryData { get; set; }

        [JsonProperty("additionalInformation")]
        public InventoryAdditionalInformation AdditionalInformation { get; set; }

    }

    public class SearchSummaryResults
    {
        [JsonProperty("count")]
        public int Count { get; set; }

        /// <summary>
        /// Filter flags keyed by name as sent; an absent extraFilters key leaves this null.
        /// </summary>
        [JsonProperty("extraFilters")]
        public Dictionary<string, bool> ExtraFilters { get; set; }
    }

    public class SignificantFields
    {
        [JsonProperty("changes")]
        public List<SignificantFieldChange> Changes { get; set; }

        [JsonProperty("language")]
        public string Language { get; set; }

        /// <summary>
        /// Values are untyped. Newtonsoft.Json stores nested objects and arrays as JToken instances
        /// and plain values as CLR types such as string, long or bool, so readers must check each
        /// value's type.
        /// </summary>
        [JsonProperty("fields")]
        public Dictionary<string,object> Fields { get; set; }
    }

    public class SignificantFieldChange
    {
        [JsonProperty("field")]
        public string Field { get; set; }

        [JsonProperty("oldValue")]
        public string OldValue { get; set; }

        [JsonProperty("newValue")]
        public string NewValue { get; set; }
    }


    public class SortOptions
    {
        [JsonProperty("options")]
        public List<SortOption> Options { get; set; }

        /// <summary>
        /// Kept as sent; nothing here checks that it equals the Key of any entry in Options.
        /// </summary>
        [JsonProperty("selected")]
        public string Selected { get; set; }
    }

    public class SortOption
    {
        [JsonProperty("key")]
        public string Key { get; set; }

        [JsonProperty("label")]
        public string Label { get; set; }
    }

    /// <summary>
    /// NeedAccepting and Link bind to the longer JSON keys termsAndConditionsNeedAccepting and
    /// termsAndConditionsLink.
    /// </summary>
    public class TermsAndConditionsStatus
    {
        [JsonProperty("termsAndConditionsNeedAccepting")]
        public bool NeedAccepting { get; set; }

        [JsonProperty("termsAndConditionsLink")]
        public string Link { get; set; }
    }

    /// <summary>
    /// C# names differ from JSON keys here: availability fills AvailableSlots, and startDateTime
    /// and endDateTime fill StartDate and EndDate.
    /// </summary>
    public class Timeslot
    {
        [JsonProperty("availability")]
        public int AvailableSlots { get; set; }

        [JsonProperty("isAvailable")]
        public bool IsAvailable { get; set; }

        [JsonProperty("startDateTime")]
        public DateTime StartDate { get; set; }

        [JsonProperty("endDateTime")]
        public DateTime EndDate { get; set; }
    }

    public class VehicleAssessment
    {
        /// <summary>
        /// JsonProperty fixes the key assessmentType, so the C# property and type names can change
        /// without affecting the wire format.
        /// </summary>
        [JsonProperty("assessmentType")]
        public VehicleAssesmentType AssesmentType { get; set; }

        [JsonProperty("conditionSummaries")]
        public List<ConditionSummary> ConditionSummaries { get; set; }

        [JsonProperty("categoryMapping")]
        public List<AssuredReportCategoryItem> CategoryMapping { get; set; }
    }

    public class VehicleAssesmentType
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("subtype")]
        public string Subtype { get; set; }
    }
    
    public class ConditionSummary
    {
        /// <summary>
        /// Raw strings as sent; the SeverityType and ReportType properties below convert them on
        /// each read.
        /// </summary>
        [JsonProperty("reportType")]
        public string ReportTypeRaw { get; set; }

        [JsonProperty("severityType")]
        public string SeverityTypeRaw { get; set; }

        [JsonProperty("numberOfItems")]
        public int NumberOfItems { get; set; }

        /// <summary>
        /// Null or unmatched severity text gives Unknown through ReportItemSeverityFactory.FromRaw.
        /// </summary>
        public ReportItemSeverity SeverityType
        {
            get { return ReportItemSeverityFactory.FromRaw(SeverityTypeRaw); }
        }

        /// <summary>
        /// Converted on each read by ReportTypeFactory.FromRaw from ReportTypeRaw.
        /// </summary>
        public ReportType ReportType
        {
            get { return ReportTypeFactory.FromRaw(ReportTypeRaw); }
        }

    }


    /// <summary>
    /// Maps severity text to ReportItemSeverity values.
    /// </summary>
    public class ReportItemSeverityFactory
    {
        public static ReportItemSeverity FromRaw(string severityString)
        {
            // The null-conditional turns null input into a null switch value, which matches no
            // case and returns Unknown. Lower-casing first makes matching ignore case, so "AMBER"
            // and "Amber" both give Amber.
            switch (severityString?.ToLowerInvariant())
            {
                case "red": return ReportItemSeverity.Red;
                case "amber": return ReportItemSeverity.Amber;
                case "green": return ReportItemSeverity.Green;
                default: return ReportItemSeverity.Unknown;
            }
        }
    }

    /// <summary>
    /// Maps delivery status text to VehicleDeliveryStatus.
    /// </summary>
    public static class DeliveryStatusFactory
    {
        public static VehicleDeliveryStatus FromRaw(string rawValue)
        {
            // rawValue must not be null, because ToLowerInvariant is called on it directly and
            // null throws NullReferenceException. Each case is the lower-cased enum name, so
            // "OutForDelivery" matches outfordelivery, and any other text returns Unknown.
            switch (rawValue.ToLowerInvariant())
            {   
                case "generatinginvoice": return VehicleDeliveryStatus.GeneratingInvoice;
                case "awaitingpayment": return VehicleDeliveryStatus.AwaitingPayment;
                case "awaitingconfirmation": return VehicleDeliveryStatus.AwaitingConfirmation;
                case "paymentrequired": return VehicleDeliveryStatus.PaymentRequired;
                case "awaitingscheduling": return VehicleDeliveryStatus.AwaitingScheduling;
                case "deliveryconfirmed": return VehicleDeliveryStatus.DeliveryConfirmed;
                case "outfordelivery": return VehicleDeliveryStatus.OutForDelivery;
                case "delayed": return VehicleDeliveryStatus.Delayed;
                case "delivered": return VehicleDeliveryStatus.Delivered;
                case "cancelled": return VehicleDeliveryStatus.Cancelled;
                case "overdue": return VehicleDeliveryStatus.Overdue;
                default: return VehicleDeliveryStatus.Unknown;
            }


        }
        
    }
}
