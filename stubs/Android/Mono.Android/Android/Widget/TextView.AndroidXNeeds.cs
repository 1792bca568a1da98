// Stand-in members the AndroidX stand-in needs until the owning area lands them (see stubs/Android/README.md).
namespace Android.Widget
{
    public partial class TextView
    {
        public Java.Lang.ICharSequence TextFormatted
        {
            get => Text == null ? null : new Java.Lang.String(Text);
            set => Text = value?.ToString();
        }
    }
}
