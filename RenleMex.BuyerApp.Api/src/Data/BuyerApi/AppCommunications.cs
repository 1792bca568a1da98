using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    /// <summary>
    /// Texts the service hands out for display in the app, in the culture asked for.
    /// </summary>
    public class AppCommunications
    {
        [JsonProperty("invoiceGuide")]
        public string InvoiceGuide { get; set; }
    }
}
