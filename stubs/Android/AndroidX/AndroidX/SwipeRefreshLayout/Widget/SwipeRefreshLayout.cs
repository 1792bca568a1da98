// Stand-in for AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout (see stubs/Android/README.md): the host's pull raises Refresh.
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace AndroidX.SwipeRefreshLayout.Widget
{
    public partial class SwipeRefreshLayout : FrameLayout
    {
        public SwipeRefreshLayout(Context context) : base(context)
        {
        }

        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected SwipeRefreshLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler Refresh;

        public bool Refreshing { get; set; }

        public int[] ColorSchemeResources { get; private set; }

        public int DistanceToTriggerSync { get; private set; }

        public void SetColorSchemeResources(params int[] colorResIds) => ColorSchemeResources = colorResIds;

        public void SetDistanceToTriggerSync(int distance) => DistanceToTriggerSync = distance;

        // For the host: the user pulls the content down, as a swipe would.
        public void PullToRefresh()
        {
            if (!Enabled || Refreshing)
                return;
            Refreshing = true;
            Refresh?.Invoke(this, EventArgs.Empty);
        }
    }
}
