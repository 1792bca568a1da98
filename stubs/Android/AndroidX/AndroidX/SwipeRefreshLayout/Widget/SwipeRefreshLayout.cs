// Stand-in for AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout (see stubs/Android/README.md): a pull down on it raises Refresh.
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace AndroidX.SwipeRefreshLayout.Widget
{
    public partial class SwipeRefreshLayout : FrameLayout
    {
        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler Refresh;

        public bool Refreshing { get; set; }

        public int DistanceToTriggerSync { get; private set; }

        /// <summary>Nothing is drawn, so the colours are not kept.</summary>
        public void SetColorSchemeResources(params int[] colorResIds)
        {
        }

        public void SetDistanceToTriggerSync(int distance) => DistanceToTriggerSync = distance;

        // A finger pulling the content down (it is always scrolled to its top here) past the distance to trigger, at half the finger's speed, refreshes on release.
        float TouchSlop => ViewConfiguration.Get(Context).ScaledTouchSlop;
        float _downY;

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            if (ev.ActionMasked == MotionEventActions.Down)
                _downY = ev.GetY();
            return Enabled && !Refreshing && ev.ActionMasked == MotionEventActions.Move && ev.GetY() - _downY > TouchSlop;
        }

        public override bool OnTouchEvent(MotionEvent ev)
        {
            if (!Enabled || Refreshing)
                return false;
            if (ev.ActionMasked == MotionEventActions.Down)
                _downY = ev.GetY();
            else if (ev.ActionMasked == MotionEventActions.Up && (ev.GetY() - _downY) / 2 > (DistanceToTriggerSync > 0 ? DistanceToTriggerSync : 64))
            {
                Refreshing = true;
                Refresh?.Invoke(this, EventArgs.Empty);
            }
            return true;
        }
    }
}
