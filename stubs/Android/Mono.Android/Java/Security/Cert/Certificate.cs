// Stand-in for Java.Security.Cert.Certificate: the keystore entry's certificate, which carries its public key.
namespace Java.Security.Cert
{
    public partial class Certificate : Java.Lang.Object
    {
        internal Certificate(IPublicKey publicKey)
        {
            PublicKey = publicKey;
        }

        public virtual IPublicKey PublicKey { get; }
    }
}
