// Stand-in members the AndroidX stand-in needs until the owning area lands them (see stubs/Android/README.md).
namespace Android.App
{
    public partial class Dialog
    {
        // Out of sight without being dismissed (a DialogFragment whose activity stops); Show brings it back.
        public virtual void Hide()
        {
            if (!IsShowing)
                return;
            IsShowing = false;
            Device.ShownDialogs.Remove(this);
        }
    }
}
