/*
 * Reports the device's operating system, its device type and whether it runs Android or iOS.
 */
namespace RenleMex.BuyerApp.Core.Device
{
    public enum Platform
    {
        Android,
        Ios
    }

    public interface IDeviceInfoService
    {
        string OperatingSystem { get; }
        string DeviceType { get; }
        Platform Platform { get; }
    }
}
