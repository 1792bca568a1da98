// Stand-in for Android.Views.Window: an activity's or dialog's window, holding its view tree under an attached decor view (see stubs/Android/README.md).
using Android.Content;
using Android.Widget;

namespace Android.Views
{
    public abstract partial class Window : Java.Lang.Object
    {
        FrameLayout _decor;

        protected Window(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public SoftInput SoftInputMode { get; private set; }

        public virtual void SetSoftInputMode(SoftInput mode) => SoftInputMode = mode;

        /// <summary>The root of the window's tree, attached to the window: its content frame (id Android.Resource.Id.Content).</summary>
        public View DecorView
        {
            get
            {
                if (_decor == null)
                {
                    _decor = new FrameLayout(Context) { Id = Android.Resource.Id.Content };
                    _decor.DispatchAttachedToWindow(true);
                }
                return _decor;
            }
        }

        /// <summary>Replaces the content with the layout's tree.</summary>
        public virtual void SetContentView(int layoutResID)
        {
            var frame = (ViewGroup)DecorView;
            frame.RemoveAllViews();
            LayoutInflater.From(Context).Inflate(layoutResID, frame, true);
        }

        public virtual void SetContentView(View view)
        {
            var frame = (ViewGroup)DecorView;
            frame.RemoveAllViews();
            frame.AddView(view, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
        }

        public View FindViewById(int id) => DecorView.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => DecorView.FindViewById<T>(id);

        /// <summary>The window goes away: its views are detached.</summary>
        internal void Destroy() => _decor?.DispatchAttachedToWindow(false);
    }

    /// <summary>The window the host gives each activity and dialog.</summary>
    sealed class PhoneWindow : Window
    {
        public PhoneWindow(Context context) : base(context)
        {
        }
    }
}
