// Stand-in for AndroidX.Fragment.App.FragmentManager (see stubs/Android/README.md): runs transactions, the back stack and fragment results.
using Android.OS;
using Android.Views;
using AndroidX.Lifecycle;
using LifecycleState = AndroidX.Lifecycle.Lifecycle.State;

namespace AndroidX.Fragment.App
{
    public partial class FragmentManager : Java.Lang.Object
    {
        public const int PopBackStackInclusive = 1;

        internal readonly Fragment Parent;
        readonly FragmentActivity _activity;
        internal int HostState;
        readonly List<Fragment> _added = new List<Fragment>();
        readonly List<Fragment> _active = new List<Fragment>();
        readonly List<BackStackRecord> _backStack = new List<BackStackRecord>();
        readonly List<Action> _pending = new List<Action>();
        readonly Dictionary<string, Bundle> _results = new Dictionary<string, Bundle>();
        readonly Dictionary<string, (LifecycleRegistry Lifecycle, IFragmentResultListener Listener)> _resultListeners = new Dictionary<string, (LifecycleRegistry, IFragmentResultListener)>();
        bool _scheduled;

        internal FragmentManager(FragmentActivity activity)
        {
            _activity = activity;
        }

        internal FragmentManager(Fragment parent)
        {
            Parent = parent;
            HostState = parent.Dispatched;
        }

        internal FragmentActivity HostActivity => _activity ?? Parent?.Activity;

        public IList<Fragment> Fragments => _added.ToList();

        public int BackStackEntryCount => _backStack.Count;

        public Fragment PrimaryNavigationFragment { get; internal set; }

        public FragmentTransaction BeginTransaction() => new BackStackRecord(this);

        public Fragment FindFragmentById(int id)
            => _added.LastOrDefault(f => f.ContainerId == id) ?? _active.LastOrDefault(f => f.ContainerId == id);

        public Fragment FindFragmentByTag(string tag)
            => tag == null ? null : _added.LastOrDefault(f => f.Tag == tag) ?? _active.LastOrDefault(f => f.Tag == tag);

        public void PopBackStack(string name, int flags) => Enqueue(() => Pop(name, flags, false));

        public bool PopBackStackImmediate()
        {
            ExecutePendingTransactions();
            return Pop(null, 0, true);
        }

        public bool PopBackStackImmediate(string name, int flags)
        {
            ExecutePendingTransactions();
            return Pop(name, flags, false);
        }

        public bool ExecutePendingTransactions()
        {
            var any = false;
            while (_pending.Count > 0)
            {
                var action = _pending[0];
                _pending.RemoveAt(0);
                action();
                any = true;
            }
            return any;
        }

        public void SetFragmentResult(string requestKey, Bundle result)
        {
            if (_resultListeners.TryGetValue(requestKey, out var entry) && entry.Lifecycle.CurrentState.IsAtLeast(LifecycleState.Started))
                entry.Listener.OnFragmentResult(requestKey, result);
            else
                _results[requestKey] = result;
        }

        public void SetFragmentResultListener(string requestKey, ILifecycleOwner lifecycleOwner, IFragmentResultListener listener)
        {
            var lifecycle = (LifecycleRegistry)lifecycleOwner.Lifecycle;
            if (lifecycle.CurrentState == LifecycleState.Destroyed)
                return;
            _resultListeners[requestKey] = (lifecycle, listener);
            void Changed(LifecycleState state)
            {
                if (!_resultListeners.TryGetValue(requestKey, out var entry) || entry.Listener != listener)
                {
                    lifecycle.Changed -= Changed;
                    return;
                }
                if (state.IsAtLeast(LifecycleState.Started) && _results.Remove(requestKey, out var stored))
                    listener.OnFragmentResult(requestKey, stored);
                if (state == LifecycleState.Destroyed)
                {
                    lifecycle.Changed -= Changed;
                    _resultListeners.Remove(requestKey);
                }
            }
            lifecycle.Changed += Changed;
            Changed(lifecycle.CurrentState);
        }

        internal void Enqueue(Action action)
        {
            _pending.Add(action);
            if (_scheduled)
                return;
            _scheduled = true;
            new Handler(Looper.MainLooper).Post(() =>
            {
                _scheduled = false;
                ExecutePendingTransactions();
            });
        }

        internal void Execute(BackStackRecord record)
        {
            if (record.AddToBackStackRequested)
                _backStack.Add(record);
            Run(record.Ops);
        }

        bool Pop(string name, int flags, bool top)
        {
            var index = _backStack.Count - 1;
            if (!top)
            {
                if (name == null)
                    index = (flags & PopBackStackInclusive) != 0 ? 0 : _backStack.Count - 1;
                else
                {
                    index = _backStack.FindLastIndex(r => r.Name == name);
                    if (index < 0)
                        return false;
                    if ((flags & PopBackStackInclusive) != 0)
                        while (index > 0 && _backStack[index - 1].Name == name)
                            index--;
                    else
                        index++;
                }
            }
            if (index < 0 || index >= _backStack.Count)
                return false;
            var popped = new List<BackStackRecord.Op>();
            for (var i = _backStack.Count - 1; i >= index; i--)
            {
                popped.AddRange(_backStack[i].Ops.AsEnumerable().Reverse().Select(op => op.Inverse()));
                _backStack.RemoveAt(i);
            }
            Run(popped);
            return true;
        }

        void Run(List<BackStackRecord.Op> ops)
        {
            foreach (var op in ops)
            {
                var f = op.Fragment;
                switch (op.Command)
                {
                    case BackStackRecord.Command.Add:
                        if (f.Manager != null && f.Manager != this)
                            throw new InvalidOperationException($"Fragment {f} is already added to another FragmentManager.");
                        f.Manager = this;
                        f.ContainerId = op.ContainerId;
                        if (op.Tag != null)
                            f.Tag = op.Tag;
                        f.Detached = false;
                        // Adding a fragment that is already added is silently ignored here, while
                        // the library throws IllegalStateException. The other-manager check above
                        // throws InvalidOperationException where the library throws
                        // IllegalStateException.
                        if (!_added.Contains(f))
                            _added.Add(f);
                        if (!_active.Contains(f))
                            _active.Add(f);
                        break;
                    case BackStackRecord.Command.Remove:
                        _added.Remove(f);
                        if (PrimaryNavigationFragment == f)
                            PrimaryNavigationFragment = null;
                        break;
                    case BackStackRecord.Command.Detach:
                        _added.Remove(f);
                        f.Detached = true;
                        break;
                    case BackStackRecord.Command.Attach:
                        f.Detached = false;
                        if (!_added.Contains(f))
                            _added.Add(f);
                        break;
                    case BackStackRecord.Command.SetPrimaryNav:
                        PrimaryNavigationFragment = f;
                        break;
                    case BackStackRecord.Command.UnsetPrimaryNav:
                        if (PrimaryNavigationFragment == f)
                            PrimaryNavigationFragment = null;
                        break;
                }
                f.Added = _added.Contains(f);
            }
            MoveAll();
        }

        internal void DispatchState(int state)
        {
            HostState = state;
            MoveAll();
            if (state > Fragment.Initializing)
                ExecutePendingTransactions();
        }

        internal void SetMaxState(Fragment f, int state)
        {
            f.MaxState = state;
            MoveAll();
        }

        internal void DispatchSaveInstanceState()
        {
            foreach (var f in _active.Where(f => f.State >= Fragment.Created).ToList())
                f.PerformSaveInstanceState(new Bundle());
        }

        internal bool HandleBack()
        {
            // This stub offers back to every started added child, newest first, and
            // PopBackStackImmediate ignores PrimaryNavigationFragment. In the library, only the
            // primary navigation fragment's child manager gets the first chance to pop.
            foreach (var child in _added.AsEnumerable().Reverse())
                if (child.State >= Fragment.Started && child.ChildFragmentManager.HandleBack())
                    return true;
            return PopBackStackImmediate();
        }

        void MoveAll()
        {
            // Fragments going down first (their views leave their containers), then the others up.
            foreach (var f in _active.ToList())
            {
                var target = TargetState(f);
                while (f.State > target)
                    f.StepDown(true);
            }
            foreach (var f in _active.ToList())
            {
                var target = TargetState(f);
                while (f.State < target)
                    f.StepUp(f.State == Fragment.Created ? Container(f) : null);
                if (f.State == Fragment.Initializing && !_added.Contains(f) && !IsHeld(f))
                {
                    _active.Remove(f);
                    f.Manager = null;
                    f.Added = false;
                }
            }
        }

        int TargetState(Fragment f)
        {
            if (_added.Contains(f))
                return Math.Min(HostState, f.MaxState);
            if (f.Detached && _active.Contains(f) || IsHeld(f))
                return Math.Min(HostState, Fragment.Created);
            return Fragment.Initializing;
        }

        bool IsHeld(Fragment f) => _backStack.Any(r => r.Ops.Any(op => op.Fragment == f));

        ViewGroup Container(Fragment f)
        {
            if (f.ContainerId == 0)
                return null;
            var container = Parent != null ? Parent.View?.FindViewById(f.ContainerId) : HostActivity?.FindViewById(f.ContainerId);
            // This throws InvalidOperationException; the library throws IllegalArgumentException
            // for a missing container view.
            return container as ViewGroup ?? throw new InvalidOperationException($"No view found for id 0x{f.ContainerId:x} for fragment {f}");
        }
    }
}
