// Stand-in for AndroidX.Transitions' Transition, ChangeBounds and TransitionManager (see stubs/Android/README.md): nothing is drawn, so a transition ends at once.
using Android.Views;

namespace AndroidX.Transitions
{
    public abstract partial class Transition : Java.Lang.Object
    {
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
