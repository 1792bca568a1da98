// Stand-in for AndroidX.Biometric.BiometricManager (see stubs/Android/README.md): the device has a strong fingerprint enrolled.
using Android.Content;

namespace AndroidX.Biometric
{
    public partial class BiometricManager : Java.Lang.Object
    {
        public const int BiometricSuccess = 0;

        BiometricManager()
        {
        }

        public static BiometricManager From(Context context) => new BiometricManager();

        public int CanAuthenticate(int authenticators) => BiometricSuccess;

        public static partial class Authenticators
        {
            public const int BiometricStrong = 15;
        }
    }
}
