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

        public long Duration { get; private set; } = 300;

        public long StartDelay { get; private set; }

        public ViewPropertyAnimator SetDuration(long duration)
        {
            Duration = duration;
            return this;
        }

        public ViewPropertyAnimator SetStartDelay(long startDelay)
        {
            StartDelay = startDelay;
            return this;
        }

        public ViewPropertyAnimator Alpha(float value) => Set(() => _view.Alpha = value);

        public ViewPropertyAnimator Rotation(float value) => Set(() => _view.Rotation = value);

        public ViewPropertyAnimator RotationBy(float value) => Set(() => _view.Rotation += value);

        public ViewPropertyAnimator TranslationX(float value) => Set(() => _view.TranslationX = value);

        public ViewPropertyAnimator TranslationY(float value) => Set(() => _view.TranslationY = value);

        public ViewPropertyAnimator ScaleX(float value) => Set(() => _view.ScaleX = value);

        public ViewPropertyAnimator ScaleY(float value) => Set(() => _view.ScaleY = value);

        public ViewPropertyAnimator X(float value) => Set(() => _view.SetX(value));

        public ViewPropertyAnimator Y(float value) => Set(() => _view.SetY(value));

        ViewPropertyAnimator Set(Action jump)
        {
            jump();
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

        public void Cancel() => _endActions.Clear();

        public ViewPropertyAnimator WithEndAction(Java.Lang.IRunnable runnable)
        {
            _endActions.Add(runnable.Run);
            return this;
        }
    }
}
