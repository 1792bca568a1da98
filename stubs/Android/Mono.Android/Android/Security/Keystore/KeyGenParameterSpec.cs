// Stand-in for Android.Security.Keystore's KeyGenParameterSpec(.Builder), KeyProperties and KeyStorePurpose.
using Java.Security.Spec;

namespace Android.Security.Keystore
{
    [Flags]
    public enum KeyStorePurpose
    {
        Encrypt = 1,
        Decrypt = 2,
    }

    public static partial class KeyProperties
    {
        public const string KeyAlgorithmRsa = "RSA";
        public const string DigestSha512 = "SHA-512";
        public const string EncryptionPaddingRsaOaep = "OAEPPadding";
    }

    public sealed partial class KeyGenParameterSpec : Java.Lang.Object, IAlgorithmParameterSpec
    {
        private KeyGenParameterSpec(Builder builder)
        {
            KeystoreAlias = builder.KeystoreAlias;
        }

        public string KeystoreAlias { get; }

        public sealed partial class Builder : Java.Lang.Object
        {
            /// <summary>
            /// These purposes and the digests, paddings and authentication flag below are dropped
            /// here; Android keeps each in the built spec.
            /// </summary>
            public Builder(string keystoreAlias, KeyStorePurpose purposes)
            {
                KeystoreAlias = keystoreAlias;
            }

            internal string KeystoreAlias { get; }

            public Builder SetDigests(params string[] digests) => this;

            public Builder SetEncryptionPaddings(params string[] paddings) => this;

            public Builder SetUserAuthenticationRequired(bool required) => this;

            public KeyGenParameterSpec Build() => new KeyGenParameterSpec(this);
        }
    }
}
