// Stand-in for AndroidX.Lifecycle's Lifecycle, LifecycleRegistry, ILifecycleOwner and ILifecycleObserver (see stubs/Android/README.md).
using System.Reflection;
using Android.Runtime;

namespace AndroidX.Lifecycle
{
    public partial interface ILifecycleOwner : IJavaObject
    {
        Lifecycle Lifecycle { get; }
    }

    public partial interface ILifecycleObserver : IJavaObject
    {
    }

    public abstract partial class Lifecycle : Java.Lang.Object
    {
        public abstract State CurrentState { get; }

        public abstract void AddObserver(ILifecycleObserver observer);

        public abstract void RemoveObserver(ILifecycleObserver observer);

        public sealed partial class State : Java.Lang.Object
        {
            public static readonly State Destroyed = new State(0, "DESTROYED");
            public static readonly State Initialized = new State(1, "INITIALIZED");
            public static readonly State Created = new State(2, "CREATED");
            public static readonly State Started = new State(3, "STARTED");
            public static readonly State Resumed = new State(4, "RESUMED");

            readonly int _ordinal;
            readonly string _name;

            State(int ordinal, string name)
            {
                _ordinal = ordinal;
                _name = name;
            }

            public bool IsAtLeast(State state) => _ordinal >= state._ordinal;

            public override string ToString() => _name;
        }

        public sealed partial class Event : Java.Lang.Object
        {
            Event()
            {
            }

            // Marks an observer's method to be called when its lifecycle is destroyed.
            [AttributeUsage(AttributeTargets.Method)]
            public sealed class OnDestroyAttribute : Attribute
            {
            }
        }
    }

    public partial class LifecycleRegistry : Lifecycle
    {
        readonly List<ILifecycleObserver> _observers = new List<ILifecycleObserver>();
        State _state = State.Initialized;

        /// <summary>
        /// The provider is ignored here, while AndroidX keeps a weak reference to it.
        /// </summary>
        public LifecycleRegistry(ILifecycleOwner provider)
        {
        }

        internal event Action<State> Changed;

        public override State CurrentState => _state;

        public override void AddObserver(ILifecycleObserver observer)
        {
            // A new observer is only stored here, while AndroidX at once brings it up to the
            // current state with the events it missed.
            if (!_observers.Contains(observer))
                _observers.Add(observer);
        }

        public override void RemoveObserver(ILifecycleObserver observer) => _observers.Remove(observer);

        internal void Move(State state)
        {
            if (_state == state || _state == State.Destroyed)
                return;
            _state = state;
            // Only OnDestroy methods are called, unlike AndroidX, which dispatches each event
            // between the two states.
            if (state == State.Destroyed)
                foreach (var observer in _observers.ToList())
                    foreach (var method in observer.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                        if (method.GetCustomAttribute<Event.OnDestroyAttribute>() != null && method.GetParameters().Length == 0)
                            method.Invoke(observer, null);
            Changed?.Invoke(state);
        }
    }
}
