// Stand-in members the AndroidX stand-in needs until the owning area lands them (see stubs/Android/README.md).
namespace Javax.Crypto
{
    public partial class Cipher : Java.Lang.Object
    {
    }
}
