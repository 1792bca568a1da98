// Stand-in for Android.Content.ClipboardManager and ClipData: the stand-in device's clipboard (see stubs/Android/README.md).
namespace Android.Content
{
    public partial class ClipboardManager : Java.Lang.Object
    {
        internal ClipboardManager()
        {
        }

        public ClipData PrimaryClip { get; set; }
    }

    public partial class ClipData : Java.Lang.Object
    {
        ClipData()
        {
        }

        public static ClipData NewPlainText(string label, string text) => new ClipData();
    }
}
