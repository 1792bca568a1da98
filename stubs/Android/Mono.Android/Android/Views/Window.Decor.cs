// Stand-in for Android.Views.Window's decor: the root view of an activity's or a dialog's window (see stubs/Android/README.md).
using Android.Content;

namespace Android.Views
{
    public abstract partial class Window
    {
        /// <summary>The window's root view; SetContentView puts the content into it. The host reads the screen from here.</summary>
        public View DecorView { get; internal set; }
    }

    /// <summary>The window of an activity or a dialog, with its decor view.</summary>
    internal sealed class ContentWindow : Window
    {
        public ContentWindow(Context context)
        {
            DecorView = new Decor(context);
        }

        public ViewGroup Content => (ViewGroup)DecorView;

        public void SetContentView(int layoutResId)
        {
            Content.RemoveAllViews();
            LayoutInflater.From(DecorView.Context).Inflate(layoutResId, Content, true);
        }

        public void SetContentView(View view, ViewGroup.LayoutParams @params)
        {
            Content.RemoveAllViews();
            if (@params != null)
                Content.AddView(view, @params);
            else
                Content.AddView(view);
        }

        public void Attach(bool attached) => DecorView.DispatchAttachedToWindow(attached);

        sealed class Decor : Android.Widget.FrameLayout
        {
            public Decor(Context context) : base(context)
            {
            }
        }
    }
}
