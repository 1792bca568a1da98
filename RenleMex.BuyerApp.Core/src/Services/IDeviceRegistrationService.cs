/*
 * Contract for registering this device for a given user id, and for undoing that registration.
 */
namespace RenleMex.BuyerApp.Core.Services;

public interface IDeviceRegistrationService
{
	Task RegisterAsync(int userId);

	Task UnregisterAsync();
}
