using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Api.Data.NotificationsApi
{
    /// <summary>
    /// A device to register for push notifications, with the notification options chosen.
    /// </summary>
    public class DeviceRegistrationInformation
    {
        [JsonProperty("deviceToken")]
        public string DeviceToken { get; set; }

        [JsonProperty("platform")]
        public string Platform { get; set; }

        [JsonProperty("notificationPreference")]
        public List<int> NotificationPreference { get; set; }
    }
}
