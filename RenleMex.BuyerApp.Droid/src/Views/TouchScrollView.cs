/*
 * A ScrollView that never intercepts touches from its children, though down and cancel events
 * still reach ScrollView's own handling. Any event delivered to it directly is claimed. Children
 * therefore receive every move and release untouched.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace RenleMex.BuyerApp.Droid.Views
{
    public class TouchScrollView : ScrollView
    {
        public TouchScrollView(Context context) : base(context)
        {
        }

        public TouchScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public TouchScrollView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            // Down and Cancel are still handed to the base touch handling, but every path returns
            // false, so no gesture is taken from a child.
            switch (ev.Action)
            {
                case MotionEventActions.Down:
                    base.OnTouchEvent(ev);
                    break;
                case MotionEventActions.Cancel:
                    base.OnTouchEvent(ev);
                    break;
                case MotionEventActions.Up:
                    return false;
                case MotionEventActions.Move:
                    return false;
            }

            return false;
        }

        /// <summary>
        /// Always returning true keeps the rest of a gesture that reached this view coming here.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent ev)
        {
            base.OnTouchEvent(ev);

            return true;
        }
    }
}
