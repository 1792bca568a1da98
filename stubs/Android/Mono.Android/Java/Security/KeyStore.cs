// Stand-in for Java.Security.KeyStore and KeyPairGenerator: the "AndroidKeyStore" keeps RSA key pairs in memory, by alias.
using System.Security.Cryptography;
using Android.Security.Keystore;
using Java.Security.Cert;
using Java.Security.Spec;

namespace Java.Security
{
    public partial class KeyStore : Java.Lang.Object
    {
        internal static readonly Dictionary<string, RSA> AndroidKeyStoreEntries = new Dictionary<string, RSA>();

        private KeyStore()
        {
        }

        public static KeyStore GetInstance(string type) =>
            type == "AndroidKeyStore" ? new KeyStore() : throw new NotSupportedException("KeyStore " + type);

        /// <summary>
        /// Ignores its argument and is not needed before the lookups below, where Java throws
        /// KeyStoreException on a KeyStore that was never loaded.
        /// </summary>
        public void Load(ILoadStoreParameter param)
        {
        }

        public Certificate GetCertificate(string alias)
        {
            lock (AndroidKeyStoreEntries)
                return AndroidKeyStoreEntries.TryGetValue(alias, out var rsa) ? new Certificate(new RsaPublicKey(rsa)) : null;
        }

        public IKey GetKey(string alias, char[] password)
        {
            lock (AndroidKeyStoreEntries)
                return AndroidKeyStoreEntries.TryGetValue(alias, out var rsa) ? new RsaPrivateKey(rsa) : null;
        }

        public void DeleteEntry(string alias)
        {
            lock (AndroidKeyStoreEntries)
                AndroidKeyStoreEntries.Remove(alias);
        }

        public partial interface ILoadStoreParameter
        {
        }
    }

    public partial class KeyPairGenerator : Java.Lang.Object
    {
        private KeyGenParameterSpec _spec;

        private KeyPairGenerator()
        {
        }

        public static KeyPairGenerator GetInstance(string algorithm, string provider) =>
            algorithm == "RSA" && provider == "AndroidKeyStore" ? new KeyPairGenerator() : throw new NotSupportedException("KeyPairGenerator " + algorithm + "/" + provider);

        public void Initialize(IAlgorithmParameterSpec @params)
        {
            _spec = (KeyGenParameterSpec)@params;
        }

        /// <summary>Makes a 2048-bit RSA pair and keeps it under the spec's alias, replacing any pair there.</summary>
        public KeyPair GenerateKeyPair()
        {
            // The spec's key size and purposes are not read; only its alias is used.
            var rsa = RSA.Create(2048);
            lock (KeyStore.AndroidKeyStoreEntries)
                KeyStore.AndroidKeyStoreEntries[_spec.KeystoreAlias] = rsa;
            return new KeyPair(new RsaPublicKey(rsa), new RsaPrivateKey(rsa));
        }
    }
}
