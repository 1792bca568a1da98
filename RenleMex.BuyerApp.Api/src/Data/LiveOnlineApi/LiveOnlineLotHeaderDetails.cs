using System.Linq;
using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Api.Data.LiveOnlineApi
{
    /// <summary>
    /// The short header of the lot on sale: its lot number, registration and vehicle.
    /// </summary>
    public class LiveOnlineLotHeaderDetails
    {
        [JsonProperty("displayId")]
        public string DisplayId { get; set; }

        [JsonProperty("registrationNumber")]
        public string RegistrationNumber { get; set; }

        [JsonProperty("make")]
        public string Make { get; set; }

        [JsonProperty("model")]
        public string Model { get; set; }

        [JsonProperty("derivative")]
        public string Derivative { get; set; }

        /// <summary>
        /// Make, model and derivative joined by spaces, leaving out the empty ones; for example
        /// "Ford Focus 1.0 Zetec".
        /// </summary>
        public string FormatDescription() =>
            string.Join(" ", new[] { Make, Model, Derivative }.Where(part => !string.IsNullOrWhiteSpace(part)));
    }
}
