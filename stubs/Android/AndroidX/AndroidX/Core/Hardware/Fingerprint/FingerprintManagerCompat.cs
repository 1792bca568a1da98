// Stand-in for AndroidX.Core.Hardware.Fingerprint (see stubs/Android/README.md): the app imports the namespace only.
namespace AndroidX.Core.Hardware.Fingerprint
{
    public sealed partial class FingerprintManagerCompat : Java.Lang.Object
    {
        FingerprintManagerCompat()
        {
        }
    }
}
