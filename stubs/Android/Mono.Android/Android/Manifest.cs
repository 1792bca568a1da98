// Stand-in for Android.Manifest: the permission names the app asks for (see stubs/Android/README.md).
namespace Android
{
    public sealed partial class Manifest : Java.Lang.Object
    {
        public sealed partial class Permission : Java.Lang.Object
        {
            public const string CallPhone = "android.permission.CALL_PHONE";
            public const string PostNotifications = "android.permission.POST_NOTIFICATIONS";
        }
    }
}
