// Stand-in for Android.Views.ViewConfiguration: the device's touch slop, how far a finger moves before a touch is a drag, which the
// stand-ins of the views that take drags read, as the real ones do (see stubs/Android/README.md).
using Android.Content;

namespace Android.Views
{
    public partial class ViewConfiguration : Java.Lang.Object
    {
        static readonly ViewConfiguration Device = new ViewConfiguration();

        ViewConfiguration()
        {
        }

        public static ViewConfiguration Get(Context context) => Device;

        public int ScaledTouchSlop => 24;
    }
}
