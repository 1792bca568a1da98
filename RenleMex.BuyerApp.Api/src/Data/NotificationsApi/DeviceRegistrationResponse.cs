using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Api.Data.NotificationsApi
{
    public class DeviceRegistrationResponse
    {
        /// <summary>
        /// The registration id, later used to unregister the device.
        /// </summary>
        [JsonProperty("registration")]
        public string Registration { get; set; }
    }
}
