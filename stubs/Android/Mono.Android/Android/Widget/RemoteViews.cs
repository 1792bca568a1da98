// Stand-in for Android.Widget.RemoteViews: a layout for another process; no other process draws it here, so the texts set on it are not kept (see stubs/Android/README.md).
namespace Android.Widget
{
    public partial class RemoteViews : Java.Lang.Object
    {
        public RemoteViews(string packageName, int layoutId)
        {
        }

        public void SetTextViewText(int viewId, string text)
        {
        }
    }
}
