// Stand-in for Android.Views.Animations: an animation jumps to its end and tells its listener (see stubs/Android/README.md).
using Android.Content;
using Android.Runtime;

namespace Android.Views.Animations
{
    public abstract partial class Animation : Java.Lang.Object
    {
        IAnimationListener _listener;
        bool _cancelled;

        protected Animation()
        {
        }

        protected Animation(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual long Duration { get; set; }

        public virtual long StartOffset { get; set; }

        public virtual bool FillAfter { get; set; }

        public virtual int RepeatCount { get; set; }

        public bool HasStarted { get; private set; }

        public bool HasEnded { get; private set; }

        public event EventHandler<AnimationStartEventArgs> AnimationStart;

        public event EventHandler<AnimationEndEventArgs> AnimationEnd;

        public event EventHandler<AnimationRepeatEventArgs> AnimationRepeat;

        public void SetAnimationListener(IAnimationListener listener) => _listener = listener;

        public virtual void Initialize(int width, int height, int parentWidth, int parentHeight)
        {
        }

        protected virtual void ApplyTransformation(float interpolatedTime, Transformation t)
        {
        }

        public virtual void Start() => HasStarted = true;

        public virtual void Cancel() => _cancelled = true;

        /// <summary>Host side of View.StartAnimation: start, the last frame, end.</summary>
        internal void RunToEnd()
        {
            _cancelled = false;
            HasStarted = true;
            HasEnded = false;
            _listener?.OnAnimationStart(this);
            AnimationStart?.Invoke(this, new AnimationStartEventArgs(this));
            if (_cancelled)
                return;
            ApplyTransformation(1f, new Transformation());
            HasEnded = true;
            _listener?.OnAnimationEnd(this);
            AnimationEnd?.Invoke(this, new AnimationEndEventArgs(this));
        }

        public partial interface IAnimationListener : IJavaObject
        {
            void OnAnimationEnd(Animation animation);

            void OnAnimationRepeat(Animation animation);

            void OnAnimationStart(Animation animation);
        }

        public partial class AnimationStartEventArgs : EventArgs
        {
            public AnimationStartEventArgs(Animation animation) => Animation = animation;

            public Animation Animation { get; }
        }

        public partial class AnimationEndEventArgs : EventArgs
        {
            public AnimationEndEventArgs(Animation animation) => Animation = animation;

            public Animation Animation { get; }
        }

        public partial class AnimationRepeatEventArgs : EventArgs
        {
            public AnimationRepeatEventArgs(Animation animation) => Animation = animation;

            public Animation Animation { get; }
        }
    }

    public partial class Transformation : Java.Lang.Object
    {
        public float Alpha { get; set; } = 1;
    }

    /// <summary>An animation loaded from the app's anim resources: its duration is kept, its frames are not played.</summary>
    public partial class AnimationSet : Animation
    {
        public AnimationSet(bool shareInterpolator)
        {
        }
    }

    public static partial class AnimationUtils
    {
        public static Animation LoadAnimation(Context context, int id) => new AnimationSet(true);
    }
}
