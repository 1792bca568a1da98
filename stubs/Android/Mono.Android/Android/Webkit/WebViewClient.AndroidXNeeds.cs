// Stand-in members the AndroidX stand-in needs until the owning area lands them (see stubs/Android/README.md).
namespace Android.Webkit
{
    public partial class WebViewClient : Java.Lang.Object
    {
    }
}
