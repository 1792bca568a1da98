/*
 * Sizes a ViewPager to the tallest of its attached pages by measuring each page at its natural
 * height before the normal measure pass.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using AndroidX.ViewPager.Widget;

namespace RenleMex.BuyerApp.Droid.Views
{
    /// <summary>
    /// ViewPager whose height wraps its tallest page instead of filling the parent.
    /// </summary>
    public class WrapContentViewPager : ViewPager
    {
        public WrapContentViewPager(Context context) : base(context) { }
        public WrapContentViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected WrapContentViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            var height = 0;
            for (var i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);
                // An Unspecified height lets each page report its natural height instead of one
                // bounded by the pager.
                child.Measure(widthMeasureSpec, MeasureSpec.MakeMeasureSpec(0, Android.Views.MeasureSpecMode.Unspecified));
                height = Math.Max(height, child.MeasuredHeight);
            }

            if (height > 0)
            {
                // Pages of 300 and 450 pixels make the pager exactly 450 high; with no children,
                // or all of zero height, the original spec is kept.
                heightMeasureSpec = MeasureSpec.MakeMeasureSpec(height, Android.Views.MeasureSpecMode.Exactly);
            }

            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
        }
    }
}
