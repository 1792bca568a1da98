// Stand-in for Javax.Crypto.Spec.OAEPParameterSpec and PSource: the OAEP settings a Cipher is initialised with.
using Java.Security.Spec;

namespace Javax.Crypto.Spec
{
    public partial class OAEPParameterSpec : Java.Lang.Object, IAlgorithmParameterSpec
    {
        public OAEPParameterSpec(string mdName, string mgfName, IAlgorithmParameterSpec mgfSpec, PSource pSrc)
        {
            DigestAlgorithm = mdName;
            MGFAlgorithm = mgfName;
            MGFParameters = mgfSpec;
            PSource = pSrc;
        }

        public virtual string DigestAlgorithm { get; }

        public virtual string MGFAlgorithm { get; }

        public virtual IAlgorithmParameterSpec MGFParameters { get; }

        public virtual PSource PSource { get; }
    }

    public partial class PSource : Java.Lang.Object
    {
        protected PSource(string pSrcName)
        {
            Algorithm = pSrcName;
        }

        public virtual string Algorithm { get; }

        public sealed partial class PSpecified : PSource
        {
            public static readonly PSpecified Default = new PSpecified(Array.Empty<byte>());

            public PSpecified(byte[] p) : base("PSpecified")
            {
            }
        }
    }
}
