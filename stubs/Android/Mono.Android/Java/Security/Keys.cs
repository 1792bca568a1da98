// Stand-in for Java.Security's key types (IKey, IPublicKey, IPrivateKey, KeyPair, KeyFactory): RSA keys held by System.Security.Cryptography.
using System.Security.Cryptography;
using Android.Runtime;
using Java.Security.Spec;

namespace Java.Security
{
    public partial interface IKey : IJavaObject
    {
        string Algorithm { get; }

        byte[] GetEncoded();
    }

    public partial interface IPublicKey : IKey
    {
    }

    public partial interface IPrivateKey : IKey
    {
    }

    public sealed partial class KeyPair : Java.Lang.Object
    {
        public KeyPair(IPublicKey publicKey, IPrivateKey privateKey)
        {
            Public = publicKey;
            Private = privateKey;
        }

        public IPublicKey Public { get; }

        public IPrivateKey Private { get; }
    }

    public partial class KeyFactory : Java.Lang.Object
    {
        private KeyFactory()
        {
        }

        /// <summary>
        /// Only RSA is served; other names throw NotSupportedException, where Java also serves EC
        /// and throws NoSuchAlgorithmException.
        /// </summary>
        public static KeyFactory GetInstance(string algorithm) =>
            algorithm == "RSA" ? new KeyFactory() : throw new NotSupportedException("KeyFactory " + algorithm);

        public IPublicKey GeneratePublic(IKeySpec keySpec)
        {
            var rsa = RSA.Create();
            // Other specs fail this cast with InvalidCastException; Java also takes
            // RSAPublicKeySpec and throws InvalidKeySpecException.
            rsa.ImportSubjectPublicKeyInfo(((X509EncodedKeySpec)keySpec).GetEncoded(), out _);
            return new RsaPublicKey(rsa);
        }
    }

    /// <summary>An RSA public key; its encoded form is X.509 SubjectPublicKeyInfo.</summary>
    internal sealed partial class RsaPublicKey : Java.Lang.Object, IPublicKey
    {
        public RsaPublicKey(RSA rsa)
        {
            Rsa = rsa;
        }

        public RSA Rsa { get; }

        public string Algorithm => "RSA";

        public byte[] GetEncoded() => Rsa.ExportSubjectPublicKeyInfo();
    }

    /// <summary>A keystore RSA private key; like the keystore's, it does not export its material.</summary>
    internal sealed partial class RsaPrivateKey : Java.Lang.Object, IPrivateKey
    {
        public RsaPrivateKey(RSA rsa)
        {
            Rsa = rsa;
        }

        public RSA Rsa { get; }

        public string Algorithm => "RSA";

        public byte[] GetEncoded() => null;
    }
}
