/*
 * Caps a RecyclerView's height at a maximum read from the maxContainerHeight layout attribute.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace RenleMex.BuyerApp.Droid.Views
{
    public class MaxHeightRecyclerView : AndroidX.RecyclerView.Widget.RecyclerView
    {
        private int _maxHeight;

        public MaxHeightRecyclerView(Context context) : base(context) { Init(context); }
        public MaxHeightRecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { Init(context, attrs); }
        public MaxHeightRecyclerView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Init(context, attrs); }
        protected MaxHeightRecyclerView(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // The parent's height spec is discarded for an AT_MOST limit, so the list grows with
            // its content up to _maxHeight and no further, whatever height the layout asked for.
            heightMeasureSpec = MeasureSpec.MakeMeasureSpec(_maxHeight, MeasureSpecMode.AtMost);

            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
        }

        private void Init(Context context, IAttributeSet attrs = null)
        {
            if (attrs != null)
            {
                var arr = context.ObtainStyledAttributes(attrs, Resource.Styleable.MaxHeightRecyclerView);

                // Falls back to 400 pixels when the attribute is absent; with no attribute set at
                // all, as with the context-only constructor, _maxHeight stays 0.
                _maxHeight = arr.GetDimensionPixelSize(Resource.Styleable.MaxHeightRecyclerView_maxContainerHeight, 400);

                // Returns the TypedArray for reuse, as Android requires once its values are read.
                arr.Recycle();
            }
        }
    }
}
