// Stand-in for Android.Provider.Settings: the system settings screens' actions (see stubs/Android/README.md).
namespace Android.Provider
{
    public sealed partial class Settings : Java.Lang.Object
    {
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";
    }
}
