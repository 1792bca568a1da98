// Stand-in for Android.Content.ClipboardManager and ClipData: the stand-in device's clipboard, which keeps the clip the app sets, and a plain-text clip (see stubs/Android/README.md).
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
        ClipData(string text)
        {
            Text = text;
        }

        /// <summary>Host: the clip's text.</summary>
        public string Text { get; }

        public static ClipData NewPlainText(string label, string text) => new ClipData(text);
    }
}
