/*
 * Defines the JSON shape of a vehicle's detail record, bound by Newtonsoft.Json through the
 * JsonProperty name on each member. VehicleDetails is the root, and it nests the smaller types
 * below for declaration flags, service history, total-loss records, equipment, additional
 * information and inventory data. LiveInventoryDetails also uses InventoryAdditionalInformation,
 * VehicleDetailsItem and Image. Image adds a derived master-image check and a factory that builds
 * a master image from a URI string, normalising it or falling back to an empty string.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    public class VehicleDetails
    {
        [JsonProperty("make")]
        public string Make { get; set; }

        [JsonProperty("model")]
        public string Model { get; set; }

        [JsonProperty("vrm")]
        public string Vrm { get; set; }

        [JsonProperty("vehicleType")]
        public string VehicleType { get; set; }

        [JsonProperty("vehicleTypeDescription")]
        public string VehicleTypeDescription { get; set; }

        [JsonProperty("manufacturerColour")]
        public string ManufacturerColour { get; set; }

        [JsonProperty("colourGeneric")]
        public string ColourGeneric { get; set; }

        /// <summary>
        /// These mileage fields are strings and are not parsed here, so numeric comparisons need
        /// parsing by the caller.
        /// </summary>
        [JsonProperty("mileageWarranted")]
        public string MileageWarranted { get; set; }

        [JsonProperty("lastHistoryServiceMileage")]
        public string LastHistoryServiceMileage { get; set; }

        [JsonProperty("mileageToNextService")]
        public string MileageToNextService { get; set; }

        [JsonProperty("comments")]
        public string Comments { get; set; }

        [JsonProperty("equipment")]
        public string Equipment { get; set; }

        /// <summary>
        /// Each flag is a non-nullable bool, so an absent key reads as false.
        /// </summary>
        [JsonProperty("declaration")]
        public Declaration Declaration { get; set; }

        [JsonProperty("serviceHistory")]
        public ServiceHistory ServiceHistory { get; set; }

        /// <summary>
        /// Unlike the list properties on LiveInventoryDetails, these lists have no initialiser and
        /// stay null when the key is absent.
        /// </summary>
        [JsonProperty("insuranceTotalLoss")]
        public List<InsuranceTotalLoss> InsuranceTotalLoss { get; set; }

        [JsonProperty("equipmentItems")]
        public List<EquipmentItem> EquipmentItems { get; set; }

        [JsonProperty("additionalInformation")]
        public InventoryAdditionalInformation AdditionalInformation { get; set; }

        [JsonProperty("vehicleDescriptionItems")]
        public List<VehicleDetailsItem> VehicleDescriptionItems { get; set; }

        [JsonProperty("reportUrls")]
        public List<ReportLink> ReportUrls { get; set; }

        /// <summary>
        /// Reuses VehicleDetailsItem, the same key, label and text shape as
        /// VehicleDescriptionItems.
        /// </summary>
        [JsonProperty("priceItems")]
        public List<VehicleDetailsItem> PriceItems { get; set; }

        /// <summary>
        /// Non-nullable, so an absent key means not tracked.
        /// </summary>
        [JsonProperty("isTracked")]
        public bool IsTracked { get; set; }

        [JsonProperty("significantFields")]
        public SignificantFields SignificantFields { get; set; }

        [JsonProperty("assessment")]
        public VehicleAssessment Assessment { get; set; }

        [JsonProperty("inventoryData")]
        public InventoryData InventoryData { get; set; }
    }

    /// <summary>
    /// Extra vehicle data shared by VehicleDetails and LiveInventoryDetails: emissions, key count,
    /// recorded mileage entries, MOT, advisories and EV battery grade.
    /// </summary>
    public class InventoryAdditionalInformation
    {
        [JsonProperty("emissions")]
        public Emissions Emissions { get; set; }

        [JsonProperty("numberOfKeys")]
        public string NumberOfKeys { get; set; }

        /// <summary>
        /// The JSON key dvsaMileageEntries binds to MileageEntries.
        /// </summary>
        [JsonProperty("dvsaMileageEntries")]
        public List<MileageEntry> MileageEntries { get; set; }

        [JsonProperty("mot")]
        public MotObject Mot { get; set; }

        /// <summary>
        /// Advisories reuse the EquipmentItem shape of code, name and category.
        /// </summary>
        [JsonProperty("advisoryItems")]
        public List<EquipmentItem> AdvisoryItems { get; set; }

        [JsonProperty("evBattery")]
        public EVBatteryGrade EVBatteryGrade { get; set; }
    }

    public class EVBatteryGrade
    {
        [JsonProperty("isApplicable")]
        public bool IsApplicable { get; set; }

        /// <summary>
        /// The JSON key batteryCondition binds to Condition; it is nullable, so a missing reading
        /// stays null.
        /// </summary>
        [JsonProperty("batteryCondition")]
        public decimal? Condition { get; set; }
    }

    public class MotObject
    {
        /// <summary>
        /// Kept as a string and not parsed into a date here.
        /// </summary>
        [JsonProperty("expiryDate")]
        public string ExpiryDate { get; set; }
    }

    public class MileageEntry
    {
        [JsonProperty("mileage")]
        public string Mileage { get; set; }

        /// <summary>
        /// Non-nullable, so a missing date reads as default(DateTime).
        /// </summary>
        [JsonProperty("completedDate")]
        public DateTime CompletedDate { get; set; }
    }

    public class Emissions
    {
        /// <summary>
        /// The payload key is spelled "cO2", and Newtonsoft.Json falls back to case-insensitive
        /// matching when it finds no exact match.
        /// </summary>
        [JsonProperty("cO2")]
        public string Co2 { get; set; }

        [JsonProperty("nox")]
        public string Nox { get; set; }
    }

    public class EquipmentItem
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Category here is an object with its own code and name, whereas OemObject below holds its
        /// category as a plain string.
        /// </summary>
        [JsonProperty("category")]
        public Category Category { get; set; }
    }


    public class OemObject
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("category")]
        public string Category { get; set; }
    }

    public class Category
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }

    public class ServiceHistory
    {
        [JsonProperty("lastService")]
        public LastService LastService { get; set; }

        [JsonProperty("serviceCount")]
        public ServiceCount ServiceCount { get; set; }

        [JsonProperty("notes")]
        public string Notes { get; set; }
    }

    public class ServiceCount
    {
        /// <summary>
        /// Non-nullable counts, so absent keys read as 0.
        /// </summary>
        [JsonProperty("total")]
        public int Total { get; set; }

        [JsonProperty("mainDealer")]
        public int MainDealer { get; set; }
    }

    public class LastService
    {
        /// <summary>
        /// Nullable date and mileage, so a service record with no date or mileage stays null rather
        /// than reading as zero or the minimum date.
        /// </summary>
        [JsonProperty("date")]
        public DateTime? Date { get; set; }

        [JsonProperty("mileage")]
        public int? Mileage { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }
    }

    public class InsuranceTotalLoss
    {
        [JsonProperty("lossCode")]
        public string LossCode { get; set; }

        /// <summary>
        /// Nullable, so a loss record without a date keeps null.
        /// </summary>
        [JsonProperty("lossDate")]
        public DateTime? LossDate { get; set; }
    }

    public class Declaration
    {
        [JsonProperty("majorDamage")]
        public bool MajorDamage { get; set; }

        [JsonProperty("ownedByPolice")]
        public bool OwnedByPolice { get; set; }

        [JsonProperty("usedAsTaxi")]
        public bool UsedAsTaxi { get; set; }

        [JsonProperty("reregistered")]
        public bool Reregistered { get; set; }

        [JsonProperty("changeOfRegistration")]
        public bool ChangeOfRegistration { get; set; }

        [JsonProperty("modifiedVehicle")]
        public bool ModifiedVehicle { get; set; }
    }

    /// <summary>
    /// A generic key, label and text triple. InvariantKey gives a stable identifier, while Label
    /// and Information hold the display text.
    /// </summary>
    public class VehicleDetailsItem
    {
        [JsonProperty("invariantKey")]
        public string InvariantKey { get; set; }

        [JsonProperty("label")]
        public string Label { get; set; }

        [JsonProperty("information")]
        public string Information { get; set; }
    }

    public class Image
    {
        [JsonProperty("imageType")]
        public string ImageType { get; set; }

        [JsonProperty("imageURI")]
        public string ImageUri { get; set; }

        [JsonProperty("imageSizes")]
        public List<ImageLink> ImageSizes { get; set; }

        /// <summary>
        /// Case-insensitive, so "Master" and "MASTER" both count. A null ImageType makes the left
        /// side null, which compares unequal to "master" and yields false.
        /// </summary>
        [JsonIgnore]
        public bool IsMasterImage => ImageType?.ToLowerInvariant() == "master";

        /// <summary>
        /// Builds a master Image whose ImageUri is the normalised absolute form of the given
        /// string, or empty when it cannot be parsed.
        /// </summary>
        public static Image CreateMasterImageForUri(string uri)
        {
            string imageUri;
            try
            {
                imageUri = new Uri(uri ?? string.Empty).GetComponents(UriComponents.Scheme | UriComponents.Host | UriComponents.Port |
                                                                      UriComponents.Path | UriComponents.Query | UriComponents.Fragment,
                                                                      UriFormat.UriEscaped);
            }
            catch (UriFormatException)
            {
                // On malformed input the method still returns a master Image, with an empty
                // ImageUri rather than an exception.
                imageUri = string.Empty;
            }

            return new Image
            {
                ImageType = "master",
                ImageUri = imageUri
            };
        }
    }

    public class ImageLink
    {
        /// <summary>
        /// Marks which ImageSizes entry points to the full-size image.
        /// </summary>
        [JsonProperty("fullSize")]
        public bool FullSize { get; set; }

        [JsonProperty("imageURI")]
        public string ImageUri { get; set; }
    }

    public class InventoryData
    {
        /// <summary>
        /// The JSON key inventoryID binds to InventoryId.
        /// </summary>
        [JsonProperty("inventoryID")]
        public string InventoryId { get; set; }
    }
}
