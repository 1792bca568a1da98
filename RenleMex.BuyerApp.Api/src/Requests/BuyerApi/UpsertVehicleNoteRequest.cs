/*
 * Builds a PUT that writes a vehicle note. The sale code, inventory id and note travel in a JSON
 * body that is serialized at construction. The registration number is kept for SetLink, which puts
 * it into the link's path and uses the result as the URI with no query added.
 */
using System;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Requests;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    /// <summary>
    /// Writes the buyer's note on the vehicle named by its registration number, filled into the
    /// link's "{vrm}", replacing any note already there.
    /// </summary>
    public class UpsertVehicleNoteRequest : BuyerAppApiRequest<VoidResponse>, IResolvableRequest
    {
        private const string VrmPlaceholder = "{vrm}";
        private readonly string _registrationNumber;

        public UpsertVehicleNoteRequest(string registrationNumber, string saleCode, string inventoryId, string note)
        {
            _registrationNumber = registrationNumber;
            // Under Json.NET's default settings, a null note is serialized as null rather than
            // left out.
            var body = new VehicleNoteRequestBody { SaleCode = saleCode, InventoryId = inventoryId, Note = note };
            HttpRequest = new HttpRequestMessage
            {
                Method = HttpMethod.Put,
                Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json")
            };
        }

        public string LinkKey => "vehiclenote";

        public string DiscoveryApiLinkKey => DiscoveryApiKeys.BuyerDiscoveryApiKey;

        public void SetLink(Link link)
        {
            HttpRequest.RequestUri = new Uri(link.Replace(VrmPlaceholder, _registrationNumber).Href);
        }
    }

    /// <summary>
    /// The JSON body of the note request, for example
    /// {"saleCode":"S1","inventoryId":"42","note":"dent"}.
    /// </summary>
    public class VehicleNoteRequestBody
    {
        [JsonProperty("saleCode")]
        public string SaleCode { get; set; }

        [JsonProperty("inventoryId")]
        public string InventoryId { get; set; }

        [JsonProperty("note")]
        public string Note { get; set; }
    }
}
