// Stand-in for Xamarin.Android.Net.AndroidMessageHandler, Android's native HTTP handler: here a plain HttpClientHandler.
namespace Xamarin.Android.Net
{
    public partial class AndroidMessageHandler : System.Net.Http.HttpClientHandler
    {
    }
}
