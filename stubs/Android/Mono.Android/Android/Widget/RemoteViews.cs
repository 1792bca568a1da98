// Stand-in for Android.Widget.RemoteViews: a layout for another process, with the texts set on its views kept (see stubs/Android/README.md).
namespace Android.Widget
{
    public partial class RemoteViews : Java.Lang.Object
    {
        readonly Dictionary<int, string> _texts = new Dictionary<int, string>();

        public RemoteViews(string packageName, int layoutId)
        {
            Package = packageName;
            LayoutId = layoutId;
        }

        public string Package { get; }

        public int LayoutId { get; }

        /// <summary>Host: the texts set, by view id.</summary>
        public IReadOnlyDictionary<int, string> Texts => _texts;

        public void SetTextViewText(int viewId, string text) => _texts[viewId] = text;
    }
}
