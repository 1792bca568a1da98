// Stand-in for Android.Provider.Settings: the system settings screens' actions (see stubs/Android/README.md).
namespace Android.Provider
{
    public static partial class Settings
    {
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";
    }
}
