// Stand-in for Android.Animation: an animator jumps to its end values, tells its update handlers once, and ends (see stubs/Android/README.md).
using Android.Runtime;

namespace Android.Animation
{
    public abstract partial class Animator : Java.Lang.Object
    {
        public event EventHandler AnimationEnd;

        public virtual bool IsRunning { get; private set; }

        public virtual bool IsStarted => IsRunning;

        /// <summary>
        /// The duration is ignored and the animator is returned unchanged, whereas Android stores
        /// it as the length of the animation.
        /// </summary>
        public virtual Animator SetDuration(long duration) => this;

        public virtual void SetTarget(Java.Lang.Object target)
        {
        }

        /// <summary>Starts and ends at once.</summary>
        public virtual void Start()
        {
            IsRunning = true;
            JumpToEnd();
            // AnimationEnd is raised before Start returns, whereas on Android the end comes on a
            // later animation frame.
            End();
        }

        /// <summary>Applies the end values.</summary>
        internal virtual void JumpToEnd()
        {
        }

        public virtual void Cancel()
        {
            if (IsRunning)
                End();
        }

        void End()
        {
            IsRunning = false;
            AnimationEnd?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Pause()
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

        internal string PropertyName { get; }

        internal object[] Values { get; }

        internal object EndValue => Values.Length > 0 ? Values[^1] : null;

        public static PropertyValuesHolder OfFloat(string propertyName, params float[] values) => new PropertyValuesHolder(propertyName, values.Cast<object>().ToArray());

        public static PropertyValuesHolder OfInt(string propertyName, params int[] values) => new PropertyValuesHolder(propertyName, values.Cast<object>().ToArray());
    }

    public partial class ValueAnimator : Animator
    {
        PropertyValuesHolder[] _values = Array.Empty<PropertyValuesHolder>();
        bool _atEnd;

        public event EventHandler<AnimatorUpdateEventArgs> Update;

        public static ValueAnimator OfFloat(params float[] values)
        {
            var animator = new ValueAnimator();
            animator.SetValues(PropertyValuesHolder.OfFloat(string.Empty, values));
            return animator;
        }

        public virtual void SetValues(params PropertyValuesHolder[] values)
        {
            _values = values;
            _atEnd = false;
        }

        internal PropertyValuesHolder[] Values => _values;

        /// <summary>The first property's current value (its end value once run).</summary>
        public Java.Lang.Object AnimatedValue => _values.Length == 0 ? null : Box(Current(_values[0]));

        public Java.Lang.Object GetAnimatedValue(string propertyName) =>
            _values.FirstOrDefault(v => v.PropertyName == propertyName) is PropertyValuesHolder holder ? Box(Current(holder)) : null;

        object Current(PropertyValuesHolder holder) => _atEnd || holder.Values.Length < 2 ? holder.EndValue : holder.Values[0];

        static Java.Lang.Object Box(object value) => value is int i ? i : (float)value;

        internal override void JumpToEnd()
        {
            _atEnd = true;
            ApplyValues();
            Update?.Invoke(this, new AnimatorUpdateEventArgs(this));
        }

        /// <summary>Sets the target's properties to the current values (ObjectAnimator).</summary>
        internal virtual void ApplyValues()
        {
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

    /// <summary>A ValueAnimator that sets its values on its target's properties, by name (progress sets Progress).</summary>
    public sealed partial class ObjectAnimator : ValueAnimator
    {
        Java.Lang.Object _target;

        public override void SetTarget(Java.Lang.Object target) => _target = target;

        internal override void ApplyValues()
        {
            foreach (var holder in Values)
            {
                if (_target == null || string.IsNullOrEmpty(holder.PropertyName) || holder.EndValue == null)
                    continue;
                var name = char.ToUpperInvariant(holder.PropertyName[0]) + holder.PropertyName.Substring(1);
                // A missing property throws here, whereas Android only logs that no setter was
                // found and goes on.
                var property = _target.GetType().GetProperty(name) ?? throw new InvalidOperationException($"{_target.GetType().Name} has no property {name}");
                property.SetValue(_target, Convert.ChangeType(holder.EndValue, property.PropertyType));
            }
        }
    }
}
