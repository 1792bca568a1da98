// Stand-in for Android.OS.IBinder as views use it: a window's token (see stubs/Android/README.md).
using Android.Runtime;

namespace Android.OS
{
    public partial interface IBinder : IJavaObject
    {
    }

    sealed partial class WindowBinder : Java.Lang.Object, IBinder
    {
        public static WindowBinder Instance { get; } = new WindowBinder();
    }
}
