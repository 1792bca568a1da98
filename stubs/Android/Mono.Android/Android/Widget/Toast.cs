// Stand-in for Android.Widget.Toast: a short message the stand-in device lists as shown (see stubs/Android/README.md).
using Android.Content;

namespace Android.Widget
{
    public partial class Toast : Java.Lang.Object
    {
        public Toast(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public string Text { get; private set; }

        public ToastLength Duration { get; set; }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(context) { Text = text, Duration = duration };

        public static Toast MakeText(Context context, int resId, ToastLength duration) => MakeText(context, context.GetString(resId), duration);

        public void SetText(string text) => Text = text;

        public virtual void Show() => App.Device.ShownToasts.Add(this);

        public virtual void Cancel()
        {
        }
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }
}
