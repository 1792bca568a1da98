// Stand-in for Android.Views.Window: an activity's or dialog's window, keeping its soft-input mode (see stubs/Android/README.md).
namespace Android.Views
{
    public abstract partial class Window : Java.Lang.Object
    {
        public SoftInput SoftInputMode { get; private set; }

        public virtual void SetSoftInputMode(SoftInput mode) => SoftInputMode = mode;
    }
}
