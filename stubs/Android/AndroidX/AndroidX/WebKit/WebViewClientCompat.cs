// Stand-in for AndroidX.WebKit.WebViewClientCompat (see stubs/Android/README.md): the framework's WebViewClient.
using Android.Webkit;

namespace AndroidX.WebKit
{
    public partial class WebViewClientCompat : WebViewClient
    {
    }
}
