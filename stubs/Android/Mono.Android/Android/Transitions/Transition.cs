// Stand-in for Android.Transitions: nothing is drawn, so a transition ends at once and the views show their end state (see stubs/Android/README.md).
using Android.Views;

namespace Android.Transitions
{
    public abstract partial class Transition : Java.Lang.Object
    {
        public virtual Transition AddTarget(View target) => this;
    }

    public partial class ChangeBounds : Transition
    {
    }

    public static partial class TransitionManager
    {
        public static void BeginDelayedTransition(ViewGroup sceneRoot, Transition transition)
        {
        }
    }
}
