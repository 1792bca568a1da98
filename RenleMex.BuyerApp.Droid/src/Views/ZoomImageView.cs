/*
 * Scales the whole view, through ScaleX and ScaleY around its pivot, in proportion to how far two
 * fingers move apart compared with where they started. It raises OnZoomEnded once per pinch, when
 * a finger lifts or the gesture is cancelled.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.AppCompat.Widget;

namespace RenleMex.BuyerApp.Droid.Views
{
    /// <summary>
    /// ImageView that zooms with a two-finger pinch (from 1x to MaxScale) and tells its
    /// OnZoomEndedListener when a pinch ends.
    /// </summary>
    public class ZoomImageView : AppCompatImageView
    {
        private const float MaxScale = 4f;
        /// <summary>
        /// Zero means no pinch is in progress; it is set when a second finger lands and cleared
        /// when a pinch ends.
        /// </summary>
        private float _startDistance;
        private float _startScale;

        public interface IOnZoomEndedListener
        {
            void OnZoomEnded();
        }

        public ZoomImageView(Context context) : base(context) { }
        public ZoomImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected ZoomImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public IOnZoomEndedListener OnZoomEndedListener { get; set; }

        public override bool OnTouchEvent(MotionEvent e)
        {
            switch (e.ActionMasked)
            {
                case MotionEventActions.PointerDown when e.PointerCount == 2:
                    _startDistance = Distance(e);
                    _startScale = ScaleX;
                    break;
                case MotionEventActions.Move when e.PointerCount == 2 && _startDistance > 0:
                    // Starting at scale 1 with fingers 100 apart, moving them 250 apart gives 2.5,
                    // while 500 apart gives 5, which is clamped to 4.
                    ScaleX = ScaleY = Math.Clamp(_startScale * Distance(e) / _startDistance, 1f, MaxScale);
                    break;
                case MotionEventActions.PointerUp:
                case MotionEventActions.Up:
                case MotionEventActions.Cancel:
                    if (_startDistance > 0)
                    {
                        _startDistance = 0;
                        OnZoomEndedListener?.OnZoomEnded();
                    }
                    break;
            }

            // Every event is consumed, so the view keeps receiving the rest of the gesture after
            // the first finger goes down.
            return true;
        }

        private static float Distance(MotionEvent e) => MathF.Sqrt(MathF.Pow(e.GetX(0) - e.GetX(1), 2) + MathF.Pow(e.GetY(0) - e.GetY(1), 2));
    }
}
