// Stand-in for AndroidX.Core.App.ActivityCompat and TaskStackBuilder (see stubs/Android/README.md).
using Android.App;

namespace AndroidX.Core.App
{
    public static partial class ActivityCompat
    {
        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode) => activity.RequestPermissions(permissions, requestCode);
    }

    public sealed partial class TaskStackBuilder : Java.Lang.Object
    {
        TaskStackBuilder()
        {
        }
    }
}
