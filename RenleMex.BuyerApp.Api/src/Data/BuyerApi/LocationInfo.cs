/*
 * Describes a location as Newtonsoft.Json deserialises it: name, lead-time range, an optional
 * cancellation deadline in hours, contact details, a message and a postal Address with
 * coordinates.
 */
using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    public class LocationInfo
    {
        [JsonProperty("locationName")]
        public string LocationName { get; set; }

        /// <summary>
        /// Non-nullable ints, so an absent lead time reads as zero and cannot be told apart from a
        /// real zero.
        /// </summary>
        [JsonProperty("leadTimeMin")]
        public int LeadTimeMin { get; set; }

        [JsonProperty("leadTimeMax")]
        public int LeadTimeMax { get; set; }

        /// <summary>
        /// Nullable, so an absent deadline stays null rather than reading as zero hours.
        /// </summary>
        [JsonProperty("cancellationDeadlineInHours")]
        public int? CancellationDeadlineInHours { get; set; }

        [JsonProperty("address")]
        public Address Address { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("phoneNumber")]
        public string PhoneNumber { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }
    }

    public class Address
    {
        [JsonProperty("companyName")]
        public string CompanyName { get; set; }

        [JsonProperty("addressLine1")]
        public string AddressLine1 { get; set; }

        [JsonProperty("addressLine2")]
        public string AddressLine2 { get; set; }

        [JsonProperty("townCity")]
        public string TownCity { get; set; }

        [JsonProperty("countyState")]
        public string CountyState { get; set; }

        [JsonProperty("postCode")]
        public string PostCode { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }

        /// <summary>
        /// Non-nullable doubles, so a missing coordinate reads as 0, which is itself a valid
        /// coordinate.
        /// </summary>
        [JsonProperty("longitude")]
        public double Longitude { get; set; }

        [JsonProperty("latitude")]
        public double Latitude { get; set; }
    }
}
