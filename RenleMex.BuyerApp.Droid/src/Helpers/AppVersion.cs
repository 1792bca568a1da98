/*
 * Reads the installed package's version name and code from the package manager on every access,
 * choosing the flags overload by API level.
 */
using Android.Content.PM;
using RenleMex.BuyerApp.Core.Helpers;

namespace RenleMex.BuyerApp.Droid.Helpers;

public class AppVersion : ICurrentAppVersion
{
    public string Version
    {
        get
        {
            return AndroidVersionHelper.IsAtLeast33
                ? BuyerApp.Current.PackageManager.GetPackageInfo(BuyerApp.Current.PackageName, PackageManager.PackageInfoFlags.Of(0)).VersionName
                : BuyerApp.Current.PackageManager.GetPackageInfo(BuyerApp.Current.PackageName, 0).VersionName;
        }
    }

    public int VersionCode
    {
        get
        {
            // From API 33 the long version code is read and cast, which keeps only its low 32
            // bits; older devices use the int VersionCode.
            return AndroidVersionHelper.IsAtLeast33
                ? (int)BuyerApp.Current.PackageManager.GetPackageInfo(BuyerApp.Current.PackageName, PackageManager.PackageInfoFlags.Of(0)).LongVersionCode
                : BuyerApp.Current.PackageManager.GetPackageInfo(BuyerApp.Current.PackageName, 0).VersionCode;
        }
    }
}
