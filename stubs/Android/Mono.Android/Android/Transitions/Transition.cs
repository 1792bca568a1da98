// Stand-in for Android.Transitions: transitions do not run, the end state is shown at once (see stubs/Android/README.md).
namespace Android.Transitions
{
    public abstract partial class Transition : Java.Lang.Object
    {
    }
}
