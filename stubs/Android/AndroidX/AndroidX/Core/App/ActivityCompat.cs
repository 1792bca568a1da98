// Stand-in for AndroidX.Core.App.ActivityCompat and TaskStackBuilder (see stubs/Android/README.md).
using Android.App;
using AndroidX.Core.Content;

namespace AndroidX.Core.App
{
    public partial class ActivityCompat : ContextCompat
    {
        protected ActivityCompat()
        {
        }

        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode) => activity.RequestPermissions(permissions, requestCode);
    }

    public sealed partial class TaskStackBuilder : Java.Lang.Object
    {
        TaskStackBuilder()
        {
        }
    }
}
