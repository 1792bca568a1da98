// Stand-in for Android.Animation: an animator jumps to its end values, tells its update listeners once, and ends (see stubs/Android/README.md).
using Android.Runtime;

namespace Android.Animation
{
    public abstract partial class Animator : Java.Lang.Object
    {
        readonly List<IAnimatorListener> _listeners = new List<IAnimatorListener>();

        protected Animator()
        {
        }

        protected Animator(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler AnimationStart;

        public event EventHandler AnimationEnd;

        public event EventHandler AnimationCancel;

        public event EventHandler AnimationRepeat;

        public virtual long Duration { get; protected set; } = 300;

        public virtual long StartDelay { get; set; }

        public virtual bool IsRunning { get; protected set; }

        public virtual bool IsStarted => IsRunning;

        public bool IsPaused { get; private set; }

        public virtual Animator SetDuration(long duration)
        {
            Duration = duration;
            return this;
        }

        public void AddListener(IAnimatorListener listener) => _listeners.Add(listener);

        public void RemoveListener(IAnimatorListener listener) => _listeners.Remove(listener);

        public void RemoveAllListeners() => _listeners.Clear();

        public virtual void SetTarget(Java.Lang.Object target)
        {
        }

        /// <summary>Starts and, unless it repeats forever, ends at once.</summary>
        public virtual void Start()
        {
            if (IsRunning)
                Cancel();
            IsRunning = true;
            IsPaused = false;
            foreach (var listener in _listeners.ToArray())
                listener.OnAnimationStart(this);
            AnimationStart?.Invoke(this, EventArgs.Empty);
            if (JumpToEnd())
                Finish();
        }

        /// <summary>Applies the end values; false when the animator runs until cancelled.</summary>
        internal virtual bool JumpToEnd() => true;

        public virtual void Cancel()
        {
            if (!IsRunning)
                return;
            foreach (var listener in _listeners.ToArray())
                listener.OnAnimationCancel(this);
            AnimationCancel?.Invoke(this, EventArgs.Empty);
            Finish();
        }

        public virtual void End()
        {
            if (!IsRunning)
                Start();
            else
                Finish();
        }

        void Finish()
        {
            IsRunning = false;
            foreach (var listener in _listeners.ToArray())
                listener.OnAnimationEnd(this);
            AnimationEnd?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Pause() => IsPaused = IsRunning;

        public virtual void Resume() => IsPaused = false;

        internal void RaiseRepeat() => AnimationRepeat?.Invoke(this, EventArgs.Empty);

        public partial interface IAnimatorListener : IJavaObject
        {
            void OnAnimationCancel(Animator animation);

            void OnAnimationEnd(Animator animation);

            void OnAnimationRepeat(Animator animation);

            void OnAnimationStart(Animator animation);
        }
    }

    public abstract partial class AnimatorListenerAdapter : Java.Lang.Object, Animator.IAnimatorListener
    {
        public virtual void OnAnimationCancel(Animator animation)
        {
        }

        public virtual void OnAnimationEnd(Animator animation)
        {
        }

        public virtual void OnAnimationRepeat(Animator animation)
        {
        }

        public virtual void OnAnimationStart(Animator animation)
        {
        }
    }

    /// <summary>A named property's values, from start to end.</summary>
    public partial class PropertyValuesHolder : Java.Lang.Object
    {
        PropertyValuesHolder(string propertyName, object[] values)
        {
            PropertyName = propertyName;
            Values = values;
        }

        public string PropertyName { get; set; }

        internal object[] Values { get; }

        internal object EndValue => Values.Length > 0 ? Values[^1] : null;

        public static PropertyValuesHolder OfFloat(string propertyName, params float[] values) => new PropertyValuesHolder(propertyName, values.Cast<object>().ToArray());

        public static PropertyValuesHolder OfInt(string propertyName, params int[] values) => new PropertyValuesHolder(propertyName, values.Cast<object>().ToArray());
    }

    public partial class ValueAnimator : Animator
    {
        public const int Infinite = -1;

        PropertyValuesHolder[] _values = Array.Empty<PropertyValuesHolder>();
        readonly List<IAnimatorUpdateListener> _updateListeners = new List<IAnimatorUpdateListener>();
        float _fraction;

        public ValueAnimator()
        {
        }

        protected ValueAnimator(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler<AnimatorUpdateEventArgs> Update;

        public virtual int RepeatCount { get; set; }

        public virtual ValueAnimatorRepeatMode RepeatMode { get; set; } = ValueAnimatorRepeatMode.Restart;

        public virtual ITimeInterpolator Interpolator { get; set; }

        public void SetInterpolator(ITimeInterpolator value) => Interpolator = value;

        public virtual long CurrentPlayTime { get; set; }

        public float AnimatedFraction => _fraction;

        public static ValueAnimator OfFloat(params float[] values)
        {
            var animator = new ValueAnimator();
            animator.SetFloatValues(values);
            return animator;
        }

        public static ValueAnimator OfInt(params int[] values)
        {
            var animator = new ValueAnimator();
            animator.SetIntValues(values);
            return animator;
        }

        public override Animator SetDuration(long duration) => base.SetDuration(duration);

        public virtual void SetFloatValues(params float[] values) => SetValues(PropertyValuesHolder.OfFloat(string.Empty, values));

        public virtual void SetIntValues(params int[] values) => SetValues(PropertyValuesHolder.OfInt(string.Empty, values));

        public virtual void SetValues(params PropertyValuesHolder[] values)
        {
            _values = values;
            _fraction = 0;
        }

        public PropertyValuesHolder[] GetValues() => _values;

        /// <summary>The first property's current value (its end value once run).</summary>
        public Java.Lang.Object AnimatedValue => _values.Length == 0 ? null : Box(Current(_values[0]));

        public Java.Lang.Object GetAnimatedValue(string propertyName) =>
            _values.FirstOrDefault(v => v.PropertyName == propertyName) is PropertyValuesHolder holder ? Box(Current(holder)) : null;

        object Current(PropertyValuesHolder holder) => _fraction >= 1 || holder.Values.Length < 2 ? holder.EndValue : holder.Values[0];

        static Java.Lang.Object Box(object value) => value is int i ? i : (float)value;

        public void AddUpdateListener(IAnimatorUpdateListener listener) => _updateListeners.Add(listener);

        public void RemoveAllUpdateListeners() => _updateListeners.Clear();

        internal override bool JumpToEnd()
        {
            _fraction = 1;
            ApplyValues();
            foreach (var listener in _updateListeners.ToArray())
                listener.OnAnimationUpdate(this);
            Update?.Invoke(this, new AnimatorUpdateEventArgs(this));
            return RepeatCount != Infinite;
        }

        /// <summary>Sets the target's properties to the current values (ObjectAnimator).</summary>
        internal virtual void ApplyValues()
        {
        }

        public partial interface IAnimatorUpdateListener : IJavaObject
        {
            void OnAnimationUpdate(ValueAnimator animation);
        }

        public partial class AnimatorUpdateEventArgs : EventArgs
        {
            public AnimatorUpdateEventArgs(ValueAnimator animation)
            {
                Animation = animation;
            }

            public ValueAnimator Animation { get; private set; }
        }
    }

    public enum ValueAnimatorRepeatMode
    {
        Restart = 1,
        Reverse = 2,
    }

    public partial interface ITimeInterpolator : IJavaObject
    {
        float GetInterpolation(float input);
    }

    /// <summary>A ValueAnimator that sets its values on its target's properties, by name (progress sets Progress).</summary>
    public sealed partial class ObjectAnimator : ValueAnimator
    {
        public ObjectAnimator()
        {
        }

        public Java.Lang.Object Target { get; private set; }

        public string PropertyName
        {
            get => GetValues().FirstOrDefault()?.PropertyName;
            set => GetValues().FirstOrDefault()?.PropertyName = value;
        }

        public override void SetTarget(Java.Lang.Object target) => Target = target;

        public static ObjectAnimator OfFloat(Java.Lang.Object target, string propertyName, params float[] values)
        {
            var animator = new ObjectAnimator { Target = target };
            animator.SetValues(PropertyValuesHolder.OfFloat(propertyName, values));
            return animator;
        }

        public static ObjectAnimator OfInt(Java.Lang.Object target, string propertyName, params int[] values)
        {
            var animator = new ObjectAnimator { Target = target };
            animator.SetValues(PropertyValuesHolder.OfInt(propertyName, values));
            return animator;
        }

        public new ObjectAnimator SetDuration(long duration)
        {
            base.SetDuration(duration);
            return this;
        }

        internal override void ApplyValues()
        {
            foreach (var holder in GetValues())
            {
                if (Target == null || string.IsNullOrEmpty(holder.PropertyName) || holder.EndValue == null)
                    continue;
                var name = char.ToUpperInvariant(holder.PropertyName[0]) + holder.PropertyName.Substring(1);
                var property = Target.GetType().GetProperty(name) ?? throw new InvalidOperationException($"{Target.GetType().Name} has no property {name}");
                property.SetValue(Target, Convert.ChangeType(holder.EndValue, property.PropertyType));
            }
        }
    }

    /// <summary>Runs its animators together or one after the other: all jump to their ends.</summary>
    public sealed partial class AnimatorSet : Animator
    {
        readonly List<Animator> _animators = new List<Animator>();

        public IList<Animator> ChildAnimations => _animators;

        public void PlayTogether(params Animator[] items) => _animators.AddRange(items);

        public void PlaySequentially(params Animator[] items) => _animators.AddRange(items);

        internal override bool JumpToEnd()
        {
            foreach (var animator in _animators)
                animator.Start();
            return true;
        }

        public override void Cancel()
        {
            foreach (var animator in _animators)
                animator.Cancel();
            base.Cancel();
        }
    }
}
