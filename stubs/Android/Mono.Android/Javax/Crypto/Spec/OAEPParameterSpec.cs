// Stand-in for Javax.Crypto.Spec.OAEPParameterSpec and PSource: the OAEP settings a Cipher is initialised with.
using Java.Security.Spec;

namespace Javax.Crypto.Spec
{
    public partial class OAEPParameterSpec : Java.Lang.Object, IAlgorithmParameterSpec
    {
        /// <summary>Only the digest is kept: .NET's OAEP uses it for MGF1 too, with an empty label (see Cipher.Init).</summary>
        public OAEPParameterSpec(string mdName, string mgfName, IAlgorithmParameterSpec mgfSpec, PSource pSrc)
        {
            DigestAlgorithm = mdName;
        }

        public virtual string DigestAlgorithm { get; }
    }

    public partial class PSource : Java.Lang.Object
    {
        PSource()
        {
        }

        public sealed partial class PSpecified : PSource
        {
            public static readonly PSpecified Default = new PSpecified();

            PSpecified()
            {
            }
        }
    }
}
