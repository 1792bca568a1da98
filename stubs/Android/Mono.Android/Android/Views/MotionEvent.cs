// Stand-in for Android.Views.MotionEvent and KeyEvent: what a touch or a key press carries (see stubs/Android/README.md).
namespace Android.Views
{
    public sealed partial class MotionEvent : InputEvent
    {
        readonly float _x, _y;

        MotionEvent(MotionEventActions action, float x, float y)
        {
            Action = action;
            (_x, _y) = (x, y);
        }

        /// <summary>Host: a touch at (x, y) of the view it is dispatched to.</summary>
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, MetaKeyStates metaState) => new MotionEvent(action, x, y);

        public static MotionEvent Obtain(MotionEvent other) => new MotionEvent(other.Action, other._x, other._y);

        public MotionEventActions Action { get; set; }

        public MotionEventActions ActionMasked => Action & MotionEventActions.Mask;

        /// <summary>One finger touches.</summary>
        public int PointerCount => 1;

        public float GetX() => _x;

        public float GetY() => _y;

        public float GetX(int pointerIndex) => _x;

        public float GetY(int pointerIndex) => _y;
    }

    public partial class KeyEvent : InputEvent
    {
        internal KeyEvent(KeyEventActions action)
        {
            Action = action;
        }

        public KeyEventActions Action { get; }
    }

    public abstract partial class InputEvent : Java.Lang.Object
    {
    }

    [Flags]
    public enum MetaKeyStates
    {
    }
}
