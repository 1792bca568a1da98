// Stand-in for Android.Content.ClipboardManager and ClipData: the stand-in device's clipboard (see stubs/Android/README.md).
namespace Android.Content
{
    public partial class ClipboardManager : Java.Lang.Object
    {
        internal ClipboardManager()
        {
        }

        public ClipData PrimaryClip { get; set; }

        public bool HasPrimaryClip => PrimaryClip != null;
    }

    public partial class ClipData : Java.Lang.Object
    {
        ClipData(string label, string text)
        {
            Label = label;
            Text = text;
        }

        public string Label { get; }

        /// <summary>The plain text the clip holds.</summary>
        public string Text { get; }

        public static ClipData NewPlainText(string label, string text) => new ClipData(label, text);
    }
}
