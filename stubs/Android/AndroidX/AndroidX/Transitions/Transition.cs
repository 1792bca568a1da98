// Stand-in for AndroidX.Transitions' Transition, ChangeBounds and TransitionManager (see stubs/Android/README.md): nothing is drawn, so a transition ends at once.
using Android.Views;

namespace AndroidX.Transitions
{
    public abstract partial class Transition : Java.Lang.Object
    {
        readonly List<View> _targets = new List<View>();

        public Transition AddTarget(View target)
        {
            _targets.Add(target);
            return this;
        }
    }

    public partial class ChangeBounds : Transition
    {
    }

    public partial class TransitionManager : Java.Lang.Object
    {
        public static void BeginDelayedTransition(ViewGroup sceneRoot, Transition transition)
        {
        }
    }
}
