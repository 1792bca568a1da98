using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    /// <summary>
    /// A driver who collects vehicles for the buyer.
    /// </summary>
    public class CollectionAgent
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("notes")]
        public string Notes { get; set; }
    }

    /// <summary>
    /// The customer part of a booking; the service fills it from the signed-in account, so the app
    /// sends it empty.
    /// </summary>
    public class Customer
    {
    }

    public class VehicleToBeBooked
    {
        [JsonProperty("sourceSystemId")]
        public string SourceSystemId { get; set; }

        [JsonProperty("vrm")]
        public string Vrm { get; set; }

        [JsonProperty("inventoryId")]
        public string InventoryId { get; set; }

        [JsonProperty("vehicleSpecification")]
        public VehicleSpecification VehicleSpecification { get; set; }
    }

    public class VehicleSpecification
    {
        [JsonProperty("manufacturer")]
        public string Manufacturer { get; set; }

        [JsonProperty("model")]
        public string Model { get; set; }

        [JsonProperty("derivative")]
        public string Derivative { get; set; }

        [JsonProperty("primaryDescription")]
        public string PrimaryDescription { get; set; }

        [JsonProperty("secondaryDescription")]
        public string SecondaryDescription { get; set; }
    }

    /// <summary>
    /// A timeslot held for the buyer until ExpirationDate while the booking is completed.
    /// </summary>
    public class ReservationResponse
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("expirationDate")]
        public DateTime ExpirationDate { get; set; }
    }

    public class BookCollectionResponse
    {
        [JsonProperty("bookingReference")]
        public string BookingReference { get; set; }
    }

    /// <summary>
    /// Body of a collection booking and of its edit. ReservationId is null on an edit that keeps
    /// its timeslot.
    /// </summary>
    public class BookCollectionRequestBody
    {
        [JsonProperty("startDateTime")]
        public DateTime StartDateTime { get; set; }

        [JsonProperty("endDateTime")]
        public DateTime EndDateTime { get; set; }

        [JsonProperty("reservationId")]
        public long? ReservationId { get; set; }

        [JsonProperty("collectionType")]
        public string CollectionType { get; set; }

        [JsonProperty("locationName")]
        public string LocationName { get; set; }

        [JsonProperty("vehicles")]
        public List<VehicleToBeBooked> Vehicles { get; set; }

        [JsonProperty("customer")]
        public Customer Customer { get; set; }

        [JsonProperty("collectionAgents")]
        public List<CollectionAgent> CollectionAgents { get; set; }
    }
}
