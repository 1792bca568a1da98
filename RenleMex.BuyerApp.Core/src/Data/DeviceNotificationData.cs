/*
 * Carries a device token and a platform string, either of which may be null.
 */
namespace RenleMex.BuyerApp.Core.Data
{
    public class DeviceNotificationData
    {
        public string? DeviceToken { get; set; }

        public string? Platform { get; set; }
    }
}
