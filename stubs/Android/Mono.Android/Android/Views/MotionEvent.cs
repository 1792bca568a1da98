// Stand-in for Android.Views.MotionEvent and KeyEvent: what a touch or a key press carries (see stubs/Android/README.md).
using Android.Runtime;

namespace Android.Views
{
    public sealed partial class MotionEvent : InputEvent
    {
        MotionEvent(MotionEventActions action, float x, float y, long downTime, long eventTime)
        {
            Action = action;
            (X, Y, DownTime, EventTime) = (x, y, downTime, eventTime);
        }

        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, MetaKeyStates metaState) =>
            new MotionEvent(action, x, y, downTime, eventTime);

        public static MotionEvent Obtain(long downTime, long eventTime, int action, float x, float y, int metaState) =>
            new MotionEvent((MotionEventActions)action, x, y, downTime, eventTime);

        public static MotionEvent Obtain(MotionEvent other) => new MotionEvent(other.Action, other.X, other.Y, other.DownTime, other.EventTime);

        public MotionEventActions Action { get; set; }

        public MotionEventActions ActionMasked => Action & MotionEventActions.Mask;

        public long DownTime { get; }

        public long EventTime { get; }

        float X { get; set; }

        float Y { get; set; }

        public float RawX => X;

        public float RawY => Y;

        public int PointerCount => 1;

        public float GetX() => X;

        public float GetY() => Y;

        public float GetX(int pointerIndex) => X;

        public float GetY(int pointerIndex) => Y;

        public void SetLocation(float x, float y) => (X, Y) = (x, y);

        public void OffsetLocation(float deltaX, float deltaY) => (X, Y) = (X + deltaX, Y + deltaY);

        public void Recycle()
        {
        }
    }

    public partial class KeyEvent : InputEvent
    {
        public KeyEvent(KeyEventActions action, Keycode code)
        {
            Action = action;
            KeyCode = code;
        }

        public KeyEventActions Action { get; }

        public Keycode KeyCode { get; }
    }

    public abstract partial class InputEvent : Java.Lang.Object
    {
    }

    [Flags]
    public enum MetaKeyStates
    {
        None = 0,
    }
}
