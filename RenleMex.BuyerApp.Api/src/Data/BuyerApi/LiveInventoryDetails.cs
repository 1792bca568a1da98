/*
 * Describes a vehicle lot in a live sale as Newtonsoft.Json deserialises it: the vehicle, its sale
 * and location, images, report links, description items and hypermedia links. The list properties
 * start as empty lists, so they are non-null when their keys are absent from the payload.
 * ProxyBiddingInfoUrl is derived from Links by relation name.
 */
using RenleMex.ApiClient.Data;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    public class LiveInventoryDetails
    {
        /// <summary>
        /// Required.Always makes deserialisation throw if vrm is missing or null, so every instance
        /// that comes from JSON has a vrm.
        /// </summary>
        [JsonProperty("vrm", Required = Required.Always)]
        public string Vrm { get; set; }

        [JsonProperty("primaryVehicleDescription")]
        public string PrimaryVehicleDescription { get; set; }

        [JsonProperty("assessment")]
        public VehicleAssessment Assessment { get; set; }

        [JsonProperty("lotNumber")]
        public string LotNumber { get; set; }

        [JsonProperty("vehicleType")]
        public string VehicleType { get; set; }

        /// <summary>
        /// The initialiser keeps Images non-null when the key is absent; an explicit JSON null
        /// still replaces it with null.
        /// </summary>
        [JsonProperty("images")]
        public List<Image> Images { get; set; } = new List<Image>();

        [JsonProperty("saleDate")]
        public DateTime SaleDate { get; set; }

        [JsonProperty("saleCode")]
        public string SaleCode { get; set; }

        [JsonProperty("saleName")]
        public string SaleName { get; set; }

        [JsonProperty("saleLocation")]
        public string SaleLocation { get; set; }

        [JsonProperty("localSaleLocation")]
        public string LocalSaleLocation { get; set; }

        [JsonProperty("localSaleName")]
        public string LocalSaleName { get; set; }

        [JsonProperty("hallName")]
        public string HallName { get; set; }

        [JsonProperty("cosmeticGrade")]
        public string CosmeticGrade { get; set; }

        [JsonProperty("capClean")]
        public string CapClean { get; set; }

        /// <summary>
        /// Nullable, so an absent mileage stays null rather than reading as zero.
        /// </summary>
        [JsonProperty("mileage")]
        public int? Mileage { get; set; }

        [JsonProperty("mileageWarranted")]
        public string MileageWarranted { get; set; }

        [JsonProperty("detailsUrl")]
        public string DetailsUrl { get; set; }

        /// <summary>
        /// Same empty-list default as Images, for report links.
        /// </summary>
        [JsonProperty("reportUrls")]
        public List<ReportLink> ReportUrls { get; set; } = new List<ReportLink>();

        [JsonProperty("vehicleDescriptionItems")]
        public List<VehicleDetailsItem> VehicleDescriptionItems { get; set; } = new List<VehicleDetailsItem>();

        [JsonProperty("equipment")]
        public string Equipment { get; set; }

        [JsonProperty("additionalInformation")]
        public InventoryAdditionalInformation AdditionalInformation { get; set; }

        /// <summary>
        /// Starts empty so ProxyBiddingInfoUrl can run when the payload has no links key.
        /// </summary>
        [JsonProperty("links")]
        public List<Link> Links { get; set; } = new List<Link>();

        /// <summary>
        /// Picks the first link whose Rel equals "proxybiddingInfo" exactly, including case, and
        /// returns its Href. If no link matches, the result is null.
        /// </summary>
        [JsonIgnore]
        public string ProxyBiddingInfoUrl => Links.FirstOrDefault(link => link.Rel == "proxybiddingInfo")?.Href;
    }
}
