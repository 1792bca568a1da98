// Stand-in for Android.OS.Bundle (see stubs/Android/README.md).
namespace Android.OS
{
    public sealed partial class Bundle : Java.Lang.Object
    {
        public Bundle()
        {
        }
    }
}
