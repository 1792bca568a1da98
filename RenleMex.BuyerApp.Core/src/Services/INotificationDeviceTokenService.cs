/*
 * Contract for requesting the device's notification token data and for unregistering from
 * notifications.
 */
using RenleMex.BuyerApp.Core.Data;

namespace RenleMex.BuyerApp.Core.Services;

public interface INotificationDeviceTokenService
{
	Task<DeviceNotificationData> RequestDeviceTokenAsync();
	void UnregisterFromNotifications();
}
