// Stand-in for Javax.Crypto.Cipher: "RSA/ECB/OAEPPadding" done with System.Security.Cryptography's RSA.
using System.Security.Cryptography;
using Java.Security;
using Java.Security.Spec;
using Javax.Crypto.Spec;

namespace Javax.Crypto
{
    public enum CipherMode
    {
        EncryptMode = 1,
        DecryptMode = 2,
    }

    public partial class Cipher : Java.Lang.Object
    {
        private CipherMode _mode;
        private RSA _rsa;
        private RSAEncryptionPadding _padding;

        private Cipher()
        {
        }

        public static Cipher GetInstance(string transformation) =>
            transformation == "RSA/ECB/OAEPPadding" ? new Cipher() : throw new NotSupportedException("Cipher " + transformation);

        /// <summary>
        /// The OAEP digest comes from the spec (SHA-1 when none is given). .NET's OAEP uses that
        /// same digest for MGF1, whatever MGF1ParameterSpec names; encryption and decryption here
        /// both follow that rule.
        /// </summary>
        public void Init(CipherMode opmode, IKey key, IAlgorithmParameterSpec @params)
        {
            _mode = opmode;
            _rsa = opmode == CipherMode.EncryptMode ? ((RsaPublicKey)key).Rsa : ((RsaPrivateKey)key).Rsa;
            _padding = (@params as OAEPParameterSpec)?.DigestAlgorithm switch
            {
                null or "SHA-1" => RSAEncryptionPadding.OaepSHA1,
                "SHA-256" => RSAEncryptionPadding.OaepSHA256,
                "SHA-384" => RSAEncryptionPadding.OaepSHA384,
                "SHA-512" => RSAEncryptionPadding.OaepSHA512,
                var digest => throw new NotSupportedException("OAEP digest " + digest),
            };
        }

        public byte[] DoFinal(byte[] input) =>
            _mode == CipherMode.EncryptMode ? _rsa.Encrypt(input, _padding) : _rsa.Decrypt(input, _padding);
    }
}
