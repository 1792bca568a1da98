// Stand-in for Android.Transitions: nothing is drawn, so a transition ends at once and the views show their end state (see stubs/Android/README.md).
using Android.Views;

namespace Android.Transitions
{
    public abstract partial class Transition : Java.Lang.Object
    {
        readonly List<View> _targets = new List<View>();

        public IList<View> Targets => _targets;

        public virtual Transition AddTarget(View target)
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
        public static void BeginDelayedTransition(ViewGroup sceneRoot)
        {
        }

        public static void BeginDelayedTransition(ViewGroup sceneRoot, Transition transition)
        {
        }
    }
}
