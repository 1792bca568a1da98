/*
 * Reports the OS as "Android" plus the release string, the platform as Android, and a device name
 * built from the manufacturer and model.
 */
using System;
using Android.Content;
using RenleMex.BuyerApp.Core.Device;

namespace RenleMex.BuyerApp.Droid.Helpers;

public class DeviceInfoService : IDeviceInfoService
{
    public string? OperatingSystem => $"Android {Android.OS.Build.VERSION.Release}";

    public string? DeviceType
    {
        get
        {
            // The case-insensitive prefix check avoids repeating the maker: manufacturer "Maker"
            // with model "Maker Z5" gives "Maker Z5", and with model "Z5" also gives "Maker Z5".
            if (Android.OS.Build.Model.ToLower().StartsWith(Android.OS.Build.Manufacturer.ToLower()))
            {
                return Android.OS.Build.Model;
            }
            return Android.OS.Build.Manufacturer + " " + Android.OS.Build.Model;
        }
    }

    public Platform Platform
    {
        get
        {
            return Platform.Android;
        }
    }
}
