// Stand-in for Android.Manifest: the permission names the app asks for (see stubs/Android/README.md).
namespace Android
{
    public static partial class Manifest
    {
        public static partial class Permission
        {
            public const string CallPhone = "android.permission.CALL_PHONE";
            public const string PostNotifications = "android.permission.POST_NOTIFICATIONS";
        }
    }
}
