// Stand-in for Daimajia's SwipeLayout: a FrameLayout whose surface stays closed (nothing drags or opens it), so Close has nothing to close and no swipe listener is told.
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Com.Daimajia.Swipe
{
    public partial class SwipeLayout : FrameLayout
    {
        public SwipeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public void AddSwipeListener(ISwipeListener l)
        {
        }

        public void Close() => Close(true);

        public void Close(bool smooth)
        {
        }

        public partial interface ISwipeListener : IJavaObject
        {
            void OnStartOpen(SwipeLayout p0);

            void OnOpen(SwipeLayout p0);

            void OnStartClose(SwipeLayout p0);

            void OnClose(SwipeLayout p0);

            void OnUpdate(SwipeLayout p0, int p1, int p2);

            void OnHandRelease(SwipeLayout p0, float p1, float p2);
        }
    }
}
