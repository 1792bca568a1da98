// Stand-in for AndroidX.Fragment.App.Fragment (see stubs/Android/README.md): its lifecycle is run by its FragmentManager; its views' saved state
// is kept while it has no view (on the back stack) and given back to its next view.
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using AndroidX.Activity.Result;
using AndroidX.Activity.Result.Contract;
using AndroidX.Lifecycle;
using LifecycleState = AndroidX.Lifecycle.Lifecycle.State;

namespace AndroidX.Fragment.App
{
    public partial class Fragment : Java.Lang.Object, ILifecycleOwner, IViewModelStoreOwner
    {
        internal const int Initializing = 0, Attached = 1, Created = 2, ViewCreated = 3, Started = 4, Resumed = 5;

        internal int State;
        internal int MaxState = Resumed;
        internal int ContainerId;
        internal bool Added, Detached;
        internal FragmentManager Manager;
        FragmentManager _childFragmentManager;
        LifecycleRegistry _lifecycle;
        readonly ViewModelStore _viewModelStore = new ViewModelStore();
        LayoutInflater _layoutInflater;

        public Fragment()
        {
            _lifecycle = new LifecycleRegistry(this);
        }

        public Bundle Arguments { get; set; }

        public string Tag { get; internal set; }

        public View View { get; private set; }

        public FragmentActivity Activity => Manager?.HostActivity;

        public Context Context => Activity;

        /// <summary>
        /// When the fragment is not attached, this throws NullReferenceException; the library's
        /// throws IllegalStateException. GetString below inherits this.
        /// </summary>
        public Resources Resources => Activity.Resources;

        public Fragment ParentFragment => Manager?.Parent;

        /// <summary>
        /// This stub throws InvalidOperationException here and in RequireContext and
        /// RequireActivity, where the library throws IllegalStateException.
        /// </summary>
        public FragmentManager ParentFragmentManager => Manager ?? throw new InvalidOperationException($"Fragment {this} not associated with a fragment manager.");

        public FragmentManager ChildFragmentManager => _childFragmentManager ??= new FragmentManager(this);

        public global::AndroidX.Lifecycle.Lifecycle Lifecycle => _lifecycle;

        public ViewModelStore ViewModelStore => _viewModelStore;

        public bool IsResumed => State == Resumed;

        public LayoutInflater LayoutInflater => _layoutInflater ??= OnGetLayoutInflater(null);

        /// <summary>
        /// This stub returns the activity's inflater itself. The library returns a clone whose
        /// factory passes fragment tags in inflated layouts to ChildFragmentManager.
        /// </summary>
        public virtual LayoutInflater OnGetLayoutInflater(Bundle savedInstanceState) => Activity.LayoutInflater;

        internal Context RequireContext() => Context ?? throw new InvalidOperationException($"Fragment {this} not attached to a context.");

        internal FragmentActivity RequireActivity() => Activity ?? throw new InvalidOperationException($"Fragment {this} not attached to an activity.");

        public string GetString(int resId) => Resources.GetString(resId);

        public void StartActivity(Intent intent) => RequireActivity().StartActivity(intent);

        public ActivityResultLauncher RegisterForActivityResult(ActivityResultContract contract, IActivityResultCallback callback)
            => new ActivityResultLauncher(() => RequireActivity(), contract, new ResultCallback(this, callback));

        // As the activity's result registry does, a result is dropped once the fragment that registered for it is destroyed.
        sealed partial class ResultCallback(Fragment owner, IActivityResultCallback callback) : Java.Lang.Object, IActivityResultCallback
        {
            public void OnActivityResult(Java.Lang.Object result)
            {
                if (owner._lifecycle.CurrentState != LifecycleState.Destroyed)
                    callback.OnActivityResult(result);
            }
        }

        public virtual void OnAttach(Context context) { }

        public virtual void OnCreate(Bundle savedInstanceState) { }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }

        public virtual void OnViewStateRestored(Bundle savedInstanceState) { }

        public virtual void OnStart() { }

        public virtual void OnResume() { }

        public virtual void OnPause() { }

        public virtual void OnStop() { }

        public virtual void OnDestroyView() { }

        public virtual void OnDestroy() { }

        public virtual void OnDetach() { }

        public virtual void OnSaveInstanceState(Bundle outState) { }

        internal void PerformSaveInstanceState(Bundle outState)
        {
            OnSaveInstanceState(outState);
            _childFragmentManager?.DispatchSaveInstanceState();
        }

        public override string ToString() => $"{GetType().Name}{{{GetHashCode():x}}}" + (Tag != null ? $" tag={Tag}" : "");

        // The state this fragment's children may reach: where its last completed step left it.
        internal int Dispatched;

        void Dispatch(int state)
        {
            Dispatched = state;
            _childFragmentManager?.DispatchState(state);
        }

        // What its views saved when the last view went (on the back stack, detached), given back to the next one, as Android does.
        Dictionary<int, object> _savedViewState;

        // Puts the view of a fragment added without a container where its host wants it (a ViewPager2 page).
        internal Action<View> ViewPlacer;

        internal virtual void AfterViewCreated() { }

        internal virtual void BeforeViewDestroyed() { }

        // One step up or down the lifecycle, as FragmentManager drives it; children follow their parent.
        internal void StepUp(ViewGroup container)
        {
            switch (State)
            {
                case Initializing:
                    // A fragment added again after it was destroyed starts over, as a new one would.
                    if (_lifecycle.CurrentState == LifecycleState.Destroyed)
                    {
                        _lifecycle = new LifecycleRegistry(this);
                        _childFragmentManager = null;
                    }
                    State = Attached;
                    OnAttach(Activity);
                    break;
                case Attached:
                    State = Created;
                    // This stub always passes null to OnCreate, OnCreateView, OnViewCreated and
                    // OnViewStateRestored. When a fragment is re-created, the library passes the
                    // bundle that OnSaveInstanceState filled.
                    OnCreate(null);
                    _lifecycle.Move(LifecycleState.Created);
                    Dispatch(Created);
                    break;
                case Created:
                    State = ViewCreated;
                    _layoutInflater = null;
                    View = OnCreateView(LayoutInflater, container, null);
                    if (View != null)
                    {
                        if (container != null)
                            container.AddView(View);
                        else
                            ViewPlacer?.Invoke(View);
                        OnViewCreated(View, null);
                    }
                    AfterViewCreated();
                    if (_savedViewState != null)
                        View?.RestoreHierarchyState(_savedViewState);
                    _savedViewState = null;
                    OnViewStateRestored(null);
                    Dispatch(ViewCreated);
                    break;
                case ViewCreated:
                    State = Started;
                    OnStart();
                    _lifecycle.Move(LifecycleState.Started);
                    Dispatch(Started);
                    break;
                case Started:
                    State = Resumed;
                    OnResume();
                    _lifecycle.Move(LifecycleState.Resumed);
                    Dispatch(Resumed);
                    break;
            }
        }

        internal void StepDown(bool destroying)
        {
            switch (State)
            {
                case Resumed:
                    Dispatch(Started);
                    _lifecycle.Move(LifecycleState.Started);
                    OnPause();
                    State = Started;
                    break;
                case Started:
                    Dispatch(ViewCreated);
                    _lifecycle.Move(LifecycleState.Created);
                    OnStop();
                    State = ViewCreated;
                    break;
                case ViewCreated:
                    Dispatch(Created);
                    View?.SaveHierarchyState(_savedViewState = new Dictionary<int, object>());
                    BeforeViewDestroyed();
                    OnDestroyView();
                    (View?.Parent as ViewGroup)?.RemoveView(View);
                    View = null;
                    State = Created;
                    break;
                case Created:
                    Dispatch(Initializing);
                    _lifecycle.Move(LifecycleState.Destroyed);
                    OnDestroy();
                    _savedViewState = null;
                    if (destroying)
                        _viewModelStore.Clear();
                    State = Attached;
                    break;
                case Attached:
                    OnDetach();
                    State = Initializing;
                    _layoutInflater = null;
                    break;
            }
        }
    }
}
