// Stand-in for Android.Views.Window: an activity's or dialog's window, keeping its soft-input mode (see stubs/Android/README.md).
namespace Android.Views
{
    public abstract partial class Window : Java.Lang.Object
    {
        /// <summary>No keyboard takes space on the stand-in's screen, so the mode is not kept.</summary>
        public virtual void SetSoftInputMode(SoftInput mode)
        {
        }
    }
}
