// Stand-in for AndroidX.Core.OS (see stubs/Android/README.md): the app imports the namespace only.
namespace AndroidX.Core.OS
{
    public sealed partial class BundleCompat : Java.Lang.Object
    {
        BundleCompat()
        {
        }
    }
}
