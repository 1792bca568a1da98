// Stand-in for AndroidX.Core.Widget.NestedScrollView (see stubs/Android/README.md): a FrameLayout that keeps its scroll position.
using Android.Content;
using Android.Util;
using Android.Widget;

namespace AndroidX.Core.Widget
{
    public partial class NestedScrollView : FrameLayout
    {
        public NestedScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public void SmoothScrollTo(int x, int y) => ScrollTo(x, y);
    }
}
