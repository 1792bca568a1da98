/*
 * Runtime checks of the device API level; the platform-guard attributes let the analyzer accept
 * API 30, 33 or 34 calls inside a branch guarded by the matching property.
 */
using System.Runtime.Versioning;
using Android.OS;
using Build = Android.OS.Build;

namespace RenleMex.BuyerApp.Droid.Helpers;

public static class AndroidVersionHelper
{
    [SupportedOSPlatformGuard("android34.0")]
    public static bool IsAtLeast34 => Build.VERSION.SdkInt >= BuildVersionCodes.UpsideDownCake;
    
    [SupportedOSPlatformGuard("android33.0")]
    public static bool IsAtLeast33 => Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu;
    
    [SupportedOSPlatformGuard("android30.0")]
    public static bool IsAtLeast30 => Build.VERSION.SdkInt >= BuildVersionCodes.R;
}
