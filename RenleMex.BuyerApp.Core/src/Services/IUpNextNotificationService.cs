/*
 * Decides from the given notification data whether an up-next notification should be displayed.
 */
using RenleMex.BuyerApp.Core.Data;

namespace RenleMex.BuyerApp.Core.Services;

public interface IUpNextNotificationService
{
	bool ShouldDisplayNotification(UpNextNotificationData notificationData);
}
