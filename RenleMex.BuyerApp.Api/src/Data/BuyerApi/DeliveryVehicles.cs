/*
 * Models one page of the buyer API's delivery-vehicle listing, with filter and sort options,
 * paging links, result totals and degraded-service names alongside the vehicles. Each vehicle
 * pairs its delivery details and invoice with descriptive fields and images. A delivery's status
 * is kept as the raw string. Its typed form is derived on every read through
 * DeliveryStatusFactory.
 */
using System;
using System.Collections.Generic;

using RenleMex.ApiClient.Data;

using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    public class DeliveryVehicles
    {
        [JsonProperty("vehicles")]
        public List<DeliveryVehicle> Vehicles { get; set; }

        [JsonProperty("filterOptions")]
        public DeliveryVehiclesFilterOptions FilterOptions { get; set; }

        /// <summary>
        /// Both totals come from the server as long values; nothing here derives TotalPages from
        /// TotalResultCount.
        /// </summary>
        [JsonProperty("totalResultCount")]
        public long TotalResultCount { get; set; }

        [JsonProperty("totalPages")]
        public long TotalPages { get; set; }

        [JsonProperty("links")]
        public IList<Link> Links { get; set; }

        [JsonProperty("sortOptions")]
        public SortOptions SortOptions { get; set; }

        /// <summary>
        /// Uses the same JSON key as DegradedServicesInformation, so this listing carries the
        /// degraded-service names inline.
        /// </summary>
        [JsonProperty("degradedServices")]
        public List<string> DegradedServices { get; set; }
    }


    public class DeliveryVehicle
    {
        [JsonProperty("delivery")]
        public Delivery Delivery { get; set; }

        [JsonProperty("invoice")]
        public DeliveryVehicleInvoice Invoice { get; set; }

        [JsonProperty("vrm")]
        public string Vrm { get; set; }

        [JsonProperty("vehicleType")]
        public string VehicleType { get; set; }

        [JsonProperty("vatType")]
        public string VatType { get; set; }

        [JsonProperty("primaryDescription")]
        public string PrimaryDescription { get; set; }

        [JsonProperty("secondaryDescription")]
        public string SecondaryDescription { get; set; }

        [JsonProperty("locationName")]
        public string LocationName { get; set; }

        [JsonProperty("images")]
        public List<Image> Images { get; set; }
    }

    public class Delivery
    {
        [JsonProperty("reference")]
        public string Reference { get; set; }

        [JsonProperty("destinationPostcode")]
        public string DestinationPostcode { get; set; }

        /// <summary>
        /// These three dates are non-nullable, so any that the JSON omits stay at
        /// default(DateTime).
        /// </summary>
        [JsonProperty("requestedDate")]
        public DateTime RequestedDate { get; set; }

        [JsonProperty("arrivalDate")]
        public DateTime ArrivalDate { get; set; }

        [JsonProperty("statusDate")]
        public DateTime StatusDate { get; set; }

        [JsonProperty("status")]
        public string StatusRaw { get; set; }

        /// <summary>
        /// Net and VAT amounts are kept apart; no gross total is computed in this type.
        /// </summary>
        [JsonProperty("netAmount")]
        public decimal NetAmount { get; set; }

        [JsonProperty("vatAmount")]
        public decimal VatAmount { get; set; }

        /// <summary>
        /// JsonIgnore keeps the derived status out of serialized output; it is re-derived from
        /// StatusRaw on each access.
        /// </summary>
        [JsonIgnore]
        public VehicleDeliveryStatus DeliveryStatus => DeliveryStatusFactory.FromRaw(StatusRaw);
    }
}
