// Stand-in for Android.Views' enums and constants (see stubs/Android/README.md).
namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    /// <summary>
    /// Only four of Android's gravity values are defined; others such as Center or Bottom are
    /// absent.
    /// </summary>
    [Flags]
    public enum GravityFlags
    {
        CenterHorizontal = 1,
        Top = 48,
        Start = 8388611,
        End = 8388613,
    }

    public enum MeasureSpecMode
    {
        Unspecified = 0,
        Exactly = 1073741824,
        AtMost = -2147483648,
    }

    public enum FeedbackConstants
    {
        VirtualKey = 1,
    }

    [Flags]
    public enum FeedbackFlags
    {
        IgnoreGlobalSetting = 2,
    }

    [Flags]
    public enum SoftInput
    {
        StateVisible = 4,
        StateAlwaysVisible = 5,
        AdjustResize = 16,
        AdjustPan = 32,
    }

    public enum Keycode
    {
        Back = 4,
    }

    public enum KeyEventActions
    {
        Down = 0,
        Up = 1,
    }

    [Flags]
    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
        PointerDown = 5,
        PointerUp = 6,
        Mask = 255,
    }
}
