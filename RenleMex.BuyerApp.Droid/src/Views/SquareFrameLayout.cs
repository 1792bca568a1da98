/*
 * Makes a frame layout square, giving itself and its children one exact side taken from the
 * parent's size constraints. The constructors add nothing beyond the base frame layout.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;

namespace RenleMex.BuyerApp.Droid.Views
{
    public class SquareFrameLayout : FrameLayout
    {
        public SquareFrameLayout(Context context) : base(context)
        {
        }

        public SquareFrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public SquareFrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public SquareFrameLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected SquareFrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// The side is the larger of the two spec sizes, ignoring the spec modes. For example,
        /// 300x500 becomes 500x500. Children are measured against the square side.
        /// </summary>
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // If one spec carries size 0, the other alone sets the side, so 400 and 0 give
            // 400x400.
            var width = View.MeasureSpec.GetSize(widthMeasureSpec);
            var height = View.MeasureSpec.GetSize(heightMeasureSpec);

            var largestSpec = Math.Max(width, height);

            // Exactly tells the base and the children that the side is fixed rather than an upper
            // limit.
            var squareSpec = View.MeasureSpec.MakeMeasureSpec(largestSpec, MeasureSpecMode.Exactly);
            base.OnMeasure(squareSpec, squareSpec);
            // Setting the dimension after base.OnMeasure makes the square side the reported size,
            // replacing whatever the base stored.
            SetMeasuredDimension(largestSpec, largestSpec);
        }
    }
}
