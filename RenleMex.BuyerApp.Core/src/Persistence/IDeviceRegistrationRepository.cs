/*
 * Holds an optional device registration and a flag for whether one exists.
 */
namespace RenleMex.BuyerApp.Core.Persistence
{
    public interface IDeviceRegistrationRepository
    {
        DeviceRegistration? DeviceRegistration { get; set; }
        bool HasRegisteredDevice { get; }
    }
}
