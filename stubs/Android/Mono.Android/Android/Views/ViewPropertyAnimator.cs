// Stand-in for Android.Views.ViewPropertyAnimator: sets each property at once and runs the end actions on Start (see stubs/Android/README.md).
namespace Android.Views
{
    public partial class ViewPropertyAnimator : Java.Lang.Object
    {
        readonly View _view;
        readonly List<Action> _endActions = new List<Action>();

        internal ViewPropertyAnimator(View view)
        {
            _view = view;
        }

        public ViewPropertyAnimator Rotation(float value)
        {
            _view.Rotation = value;
            return this;
        }

        /// <summary>The animation is already at its end: the end actions run now.</summary>
        public void Start()
        {
            var actions = _endActions.ToArray();
            _endActions.Clear();
            foreach (var action in actions)
                action();
        }

        public ViewPropertyAnimator WithEndAction(Java.Lang.IRunnable runnable)
        {
            _endActions.Add(runnable.Run);
            return this;
        }
    }
}
