// Stand-in for Android.Views.GestureDetector: tells its listener of the down, scroll, tap and fling in the touches it is given (see stubs/Android/README.md).
using Android.Content;
using Android.Runtime;

namespace Android.Views
{
    public partial class GestureDetector : Java.Lang.Object
    {
        readonly IOnGestureListener _listener;
        MotionEvent _down;
        MotionEvent _last;
        bool _moved;

        public GestureDetector(Context context, IOnGestureListener listener)
        {
            _listener = listener;
        }

        public bool OnTouchEvent(MotionEvent e)
        {
            switch (e.ActionMasked)
            {
                case MotionEventActions.Down:
                    _down = MotionEvent.Obtain(e);
                    _last = _down;
                    _moved = false;
                    var handled = _listener.OnDown(e);
                    _listener.OnShowPress(e);
                    return handled;
                case MotionEventActions.Move when _down != null:
                    _moved = true;
                    var scrolled = _listener.OnScroll(_down, e, _last.GetX() - e.GetX(), _last.GetY() - e.GetY());
                    _last = MotionEvent.Obtain(e);
                    return scrolled;
                case MotionEventActions.Up when _down != null:
                    var down = _down;
                    _down = null;
                    // Any move before the up gives OnFling with zero velocities in this stub,
                    // where Android flings only past a minimum measured velocity; OnLongPress is
                    // never called here.
                    return _moved ? _listener.OnFling(down, e, 0, 0) : _listener.OnSingleTapUp(e);
                case MotionEventActions.Cancel:
                    _down = null;
                    return false;
            }
            return false;
        }

        public partial interface IOnGestureListener : IJavaObject
        {
            bool OnDown(MotionEvent e);

            bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);

            void OnLongPress(MotionEvent e);

            bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY);

            void OnShowPress(MotionEvent e);

            bool OnSingleTapUp(MotionEvent e);
        }
    }
}
