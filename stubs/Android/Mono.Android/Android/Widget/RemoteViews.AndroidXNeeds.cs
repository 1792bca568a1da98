// Stand-in members the AndroidX stand-in needs until the owning area lands them (see stubs/Android/README.md).
namespace Android.Widget
{
    public partial class RemoteViews : Java.Lang.Object
    {
    }
}
