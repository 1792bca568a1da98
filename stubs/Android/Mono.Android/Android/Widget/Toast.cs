// Stand-in for Android.Widget.Toast: a short message the stand-in device lists as shown (see stubs/Android/README.md).
using Android.Content;

namespace Android.Widget
{
    public partial class Toast : Java.Lang.Object
    {
        Toast(string text)
        {
            Text = text;
        }

        public string Text { get; }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        public virtual void Show() => App.Device.ShownToasts.Add(this);
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }
}
