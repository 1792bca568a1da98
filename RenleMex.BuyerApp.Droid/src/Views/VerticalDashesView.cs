/*
 * Draws a dashed vertical line through the horizontal centre of the view, repeating an 8-pixel
 * dash and a 6-pixel gap from top to bottom, with a 2-pixel stroke in a colour read from resources
 * once, in Init.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using RenleMex.BuyerApp.Droid.Extensions;

namespace RenleMex.BuyerApp.Droid.Views
{
    /// <summary>
    /// A vertical dashed line down the middle of the view (the timeline's connector).
    /// </summary>
    public class VerticalDashesView : View
    {
        private const float DashLength = 8f;
        private const float GapLength = 6f;
        private readonly Paint _paint = new Paint();

        public VerticalDashesView(Context context) : base(context) { Init(); }
        public VerticalDashesView(Context context, IAttributeSet attrs) : base(context, attrs) { Init(); }
        protected VerticalDashesView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            var x = Width / 2f;
            for (var y = 0f; y < Height; y += DashLength + GapLength)
            {
                // Each step is 14 pixels; with Height 30 the dashes run 0–8, 14–22 and 28–30, with
                // Min clipping the last one at the bottom edge.
                canvas.DrawLine(x, y, x, Math.Min(y + DashLength, Height), _paint);
            }
        }

        private void Init()
        {
            _paint.Color = Context.GetColorCompat(Resource.Color.obrovio_grey_separators_and_lines);
            _paint.StrokeWidth = 2f;
        }
    }
}
