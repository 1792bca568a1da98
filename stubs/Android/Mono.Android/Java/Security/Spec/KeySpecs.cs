// Stand-in for Java.Security.Spec's parameter and key specs (IAlgorithmParameterSpec, IKeySpec, X509EncodedKeySpec, MGF1ParameterSpec).
using Android.Runtime;

namespace Java.Security.Spec
{
    public partial interface IAlgorithmParameterSpec : IJavaObject
    {
    }

    public partial interface IKeySpec : IJavaObject
    {
    }

    public partial class X509EncodedKeySpec : Java.Lang.Object, IKeySpec
    {
        private readonly byte[] _encodedKey;

        public X509EncodedKeySpec(byte[] encodedKey)
        {
            _encodedKey = (byte[])encodedKey.Clone();
        }

        public virtual byte[] GetEncoded() => (byte[])_encodedKey.Clone();
    }

    public partial class MGF1ParameterSpec : Java.Lang.Object, IAlgorithmParameterSpec
    {
        /// <summary>.NET's OAEP uses the OAEP digest for MGF1 too (see Cipher.Init), so the digest named here is not kept.</summary>
        public MGF1ParameterSpec(string mdName)
        {
        }
    }
}
