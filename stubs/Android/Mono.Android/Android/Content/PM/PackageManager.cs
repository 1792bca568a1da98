// Stand-in for Android.Content.PM: the stand-in device's package manager, holding the app alone (see stubs/Android/README.md).
namespace Android.Content.PM
{
    public abstract partial class PackageManager : Java.Lang.Object
    {
        internal static PackageManager Instance { get; } = new DevicePackageManager();

        /// <summary>The app's own package answers with the app assembly's version; no other app is installed.</summary>
        public virtual PackageInfo GetPackageInfo(string packageName, PM.PackageInfoFlags flags)
        {
            var assembly = Res.Resources.AppAssembly;
            if (assembly == null || packageName != assembly.GetName().Name.ToLowerInvariant())
                throw new NameNotFoundException(packageName);
            var version = assembly.GetName().Version ?? new Version(1, 0);
            // Assembly version 2.3.4 gives VersionName 2.3.4 and LongVersionCode 20304. An unset
            // build number (-1) counts as 0.
            return new PackageInfo { PackageName = packageName, VersionName = $"{version.Major}.{version.Minor}.{Math.Max(0, version.Build)}", LongVersionCode = Math.Max(1, version.Major * 10000 + version.Minor * 100 + Math.Max(0, version.Build)) };
        }

        public virtual PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) => GetPackageInfo(packageName, PM.PackageInfoFlags.None);

        public virtual ApplicationInfo GetApplicationInfo(string packageName, PM.PackageInfoFlags flags) => new ApplicationInfo { PackageName = GetPackageInfo(packageName, flags).PackageName, Enabled = true };

        public virtual ApplicationInfo GetApplicationInfo(string packageName, ApplicationInfoFlags flags) => GetApplicationInfo(packageName, PM.PackageInfoFlags.None);

        public sealed partial class PackageInfoFlags : Java.Lang.Object
        {
            PackageInfoFlags()
            {
            }

            /// <summary>
            /// Of drops its value here, where Android keeps it in the flags object, so no flag
            /// changes what GetPackageInfo returns.
            /// </summary>
            public static PackageInfoFlags Of(PackageInfoFlagsLong value) => new PackageInfoFlags();
        }

        public sealed partial class ApplicationInfoFlags : Java.Lang.Object
        {
            ApplicationInfoFlags()
            {
            }

            public static ApplicationInfoFlags Of(long value) => new ApplicationInfoFlags();
        }

        public partial class NameNotFoundException : Java.Lang.Exception
        {
            public NameNotFoundException(string name) : base(name)
            {
            }
        }

        sealed class DevicePackageManager : PackageManager
        {
        }
    }

    [Flags]
    public enum PackageInfoFlagsLong : long
    {
    }

    [Flags]
    public enum PackageInfoFlags
    {
        None = 0,
    }

    public partial class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }

        public string VersionName { get; set; }

        public long LongVersionCode { get; set; }

        public int VersionCode => (int)LongVersionCode;
    }

    public partial class ApplicationInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }

        public bool Enabled { get; set; }
    }

    public enum Permission
    {
        Granted = 0,
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3,
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
        Behind = 3,
    }
}
