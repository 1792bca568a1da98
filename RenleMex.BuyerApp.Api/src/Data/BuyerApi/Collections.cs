/*
 * Data-transfer shapes that Newtonsoft.Json fills from the buyer API's collections response: a
 * list of vehicles, each with optional booking details and collection agents, plus a code/text
 * message pair. Status and collection type arrive as strings and stay as strings. Typed enum views
 * are worked out from them on every read by two static factories. The factories ignore case and
 * fall back to Unknown.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    public class ClerkMessageTranslation
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("text")]
        public string Text { get; set; }
    }

    public class Collections
    {
        [JsonProperty("vehicles")]
        public List<CollectionVehicle> Vehicles { get; set; }
    }

    public class CollectionVehicle
    {
        [JsonProperty("vrm")]
        public string Vrm { get; set; }

        [JsonProperty("inventoryId")]
        public string InventoryId { get; set; }

        [JsonProperty("vehicleType")]
        public string VehicleType { get; set; }

        [JsonProperty("model")]
        public string Model { get; set; }

        [JsonProperty("manufacturer")]
        public string Manufacturer { get; set; }

        [JsonProperty("derivative")]
        public string Derivative { get; set; }

        [JsonProperty("primaryDescription")]
        public string PrimaryDescription { get; set; }

        [JsonProperty("secondaryDescription")]
        public string SecondaryDescription { get; set; }

        [JsonProperty("locationName")]
        public string LocationName { get; set; }

        [JsonProperty("images")]
        public List<Image> Images { get; set; }

        [JsonProperty("purchasedDate")]
        public DateTime? PurchasedDate { get; set; }

        /// <summary>
        /// The raw string is what gets deserialized, so an unrecognised status lands here unchanged
        /// and only becomes Unknown in the typed view below.
        /// </summary>
        [JsonProperty("collectionStatus")]
        public string CollectionStatusRaw { get; set; }

        [JsonProperty("bookingInformation")]
        public BookingInformation BookingInformation { get; set; }

        [JsonProperty("collectionAgents")]
        public List<CollectionAgent> CollectionAgents { get; set; }


        /// <summary>
        /// JsonIgnore keeps this derived value out of serialized output; it is recomputed from
        /// CollectionStatusRaw on each access, not cached.
        /// </summary>
        [JsonIgnore]
        public CollectionStatus CollectionStatus => CollectionStatusFactory.FromRaw(CollectionStatusRaw);
    }

    public class BookingInformation
    {
        [JsonProperty("bookingReference")]
        public string BookingReference { get; set; }

        [JsonProperty("collectionType")]
        public string CollectionTypeRaw { get; set; }

        /// <summary>
        /// Non-nullable, so if the JSON omits it the property keeps default(DateTime) rather than
        /// null; the same holds for EndDate.
        /// </summary>
        [JsonProperty("startDateTime")]
        public DateTime StartDate { get; set; }

        [JsonProperty("endDateTime")]
        public DateTime EndDate { get; set; }

        [JsonProperty("canBeCanceled")]
        public bool CanBeCanceled { get; set; }

        /// <summary>
        /// Nullable, so a missing deadline stays distinguishable from a deadline of zero hours.
        /// </summary>
        [JsonProperty("cancellationDeadlineInHours")]
        public int? CancellationDeadlineInHours { get; set; }

        [JsonIgnore]
        public CollectionType CollectionType => CollectionTypeFactory.FromRaw(CollectionTypeRaw);
    }

    public static class CollectionStatusFactory
    {
        /// <summary>
        /// The input is lower-cased with the invariant culture before matching, so
        /// "CollectionBooked" becomes "collectionbooked" and maps to CollectionBooked. A null input
        /// makes the switch value null, which falls to Unknown, as does any other string.
        /// </summary>
        public static CollectionStatus FromRaw(string raw)
        {
            switch (raw?.ToLowerInvariant())
            {
                case "collectionnotbooked":
                    return CollectionStatus.CollectionNotBooked;
                case "collectionbooked":
                    return CollectionStatus.CollectionBooked;
                default:
                    return CollectionStatus.Unknown;
            }
        }
    }

    public static class CollectionTypeFactory
    {
        public static CollectionType FromRaw(string raw)
        {
            // Matching ignores case in the same way, so "SingleTransporter" maps to
            // SingleTransporter. A spelling such as "single_transporter", or null, maps to
            // Unknown.
            switch (raw?.ToLowerInvariant())
            {
                case "driver":
                    return CollectionType.Driver;
                case "singletransporter":
                    return CollectionType.SingleTransporter;
                case "multitransporter":
                    return CollectionType.MultiTransporter;
                default:
                    return CollectionType.Unknown;
            }
        }
    }
}
