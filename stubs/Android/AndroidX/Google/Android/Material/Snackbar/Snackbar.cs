// Stand-in for Google.Android.Material.Snackbar.Snackbar (see stubs/Android/README.md): Show puts its view (text id snackbar_text) at the bottom of the screen's content until its time is up.
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.CoordinatorLayout.Widget;

namespace Google.Android.Material.Snackbar
{
    public sealed partial class Snackbar : Java.Lang.Object
    {
        public const int LengthShort = -1;
        public const int LengthLong = 0;

        // The framework's content frame (android.R.id.content).
        const int ContentId = 0x01020002;

        readonly ViewGroup _parent;
        readonly TextView _text;
        Handler _handler;

        Snackbar(ViewGroup parent, string text, int duration)
        {
            _parent = parent;
            View = new LinearLayout(parent.Context) { Orientation = Orientation.Horizontal };
            _text = new TextView(parent.Context) { Text = text };
            View.AddView(_text);
            Duration = duration;
        }

        public LinearLayout View { get; }

        public int Duration { get; set; }

        // As Material does: the nearest CoordinatorLayout, else the window's content (here the root of an attached view), else the outermost FrameLayout.
        public static Snackbar Make(global::Android.Views.View view, string text, int duration)
        {
            ViewGroup fallback = null;
            for (var v = view; v != null; v = v.Parent as global::Android.Views.View)
            {
                if (v is CoordinatorLayout coordinator)
                    return new Snackbar(coordinator, text, duration);
                if (v is FrameLayout frame)
                {
                    if (frame.Id == ContentId)
                        return new Snackbar(frame, text, duration);
                    fallback = frame;
                }
                if (v.Parent == null && v.IsAttachedToWindow && v is ViewGroup content)
                    return new Snackbar(content, text, duration);
            }
            return new Snackbar(fallback ?? throw new ArgumentException("No suitable parent found from the given view. Please provide a valid view."), text, duration);
        }

        public Snackbar SetTextColor(int color)
        {
            _text.SetTextColor(new Color(color));
            return this;
        }

        public Snackbar SetBackgroundTint(int color)
        {
            View.SetBackgroundColor(new Color(color));
            return this;
        }

        /// <summary>Nothing is laid out, so the anchor is not kept.</summary>
        public Snackbar SetAnchorView(global::Android.Views.View anchorView) => this;

        public void Show()
        {
            if (View.Parent == null)
                _parent.AddView(View);
            _handler = new Handler(Looper.MainLooper);
            _handler.PostDelayed(Dismiss, Duration == LengthShort ? 1500 : Duration == LengthLong ? 2750 : Duration);
        }

        public void Dismiss() => (View.Parent as ViewGroup)?.RemoveView(View);
    }
}
