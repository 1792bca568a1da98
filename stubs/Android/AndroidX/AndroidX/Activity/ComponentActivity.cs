// Stand-in for AndroidX.Activity.ComponentActivity (see stubs/Android/README.md): lifecycle, view models, back dispatch and activity results.
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using AndroidX.Activity.Result;
using AndroidX.Activity.Result.Contract;
using AndroidX.Lifecycle;
using LifecycleState = AndroidX.Lifecycle.Lifecycle.State;

namespace AndroidX.Activity
{
    public partial class ComponentActivity : Android.App.Activity, ILifecycleOwner, IViewModelStoreOwner
    {
        readonly LifecycleRegistry _lifecycle;
        readonly ViewModelStore _viewModelStore = new ViewModelStore();
        readonly Dictionary<int, (ActivityResultContract Contract, IActivityResultCallback Callback)> _launched = new Dictionary<int, (ActivityResultContract, IActivityResultCallback)>();
        OnBackPressedDispatcher _onBackPressedDispatcher;
        int _nextRequestCode = 0x10000;

        public ComponentActivity()
        {
            _lifecycle = new LifecycleRegistry(this);
        }

        public global::AndroidX.Lifecycle.Lifecycle Lifecycle => _lifecycle;

        public ViewModelStore ViewModelStore => _viewModelStore;

        public OnBackPressedDispatcher OnBackPressedDispatcher => _onBackPressedDispatcher ??= new OnBackPressedDispatcher(() =>
        {
            if (!HandleFragmentBack())
                base.OnBackPressed();
        });

        /// <summary>
        /// Registration works here at any point in the lifecycle, unlike AndroidX, which throws
        /// when the activity is already started.
        /// </summary>
        public ActivityResultLauncher RegisterForActivityResult(ActivityResultContract contract, IActivityResultCallback callback)
            => new ActivityResultLauncher(() => this, contract, callback);

        public override void OnBackPressed() => OnBackPressedDispatcher.OnBackPressed();

        internal virtual bool HandleFragmentBack() => false;

        internal void Launch(ActivityResultContract contract, IActivityResultCallback callback, Java.Lang.Object input)
        {
            var synchronous = contract.GetSynchronousResult(this, input);
            if (synchronous != null)
            {
                new Handler(Looper.MainLooper).Post(() => callback.OnActivityResult(synchronous.Value));
                return;
            }
            var requestCode = _nextRequestCode++;
            _launched[requestCode] = (contract, callback);
            StartActivityForResult(contract.CreateIntent(this, input), requestCode);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Android.App.Result resultCode, Intent data)
        {
            if (_launched.Remove(requestCode, out var launched))
                launched.Callback.OnActivityResult(launched.Contract.ParseResult((int)resultCode, data));
            else
                base.OnActivityResult(requestCode, resultCode, data);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _lifecycle.Move(LifecycleState.Created);
        }

        protected override void OnStart()
        {
            base.OnStart();
            _lifecycle.Move(LifecycleState.Started);
        }

        protected override void OnResume()
        {
            base.OnResume();
            _lifecycle.Move(LifecycleState.Resumed);
        }

        protected override void OnPause()
        {
            _lifecycle.Move(LifecycleState.Started);
            base.OnPause();
        }

        protected override void OnStop()
        {
            _lifecycle.Move(LifecycleState.Created);
            base.OnStop();
        }

        protected override void OnDestroy()
        {
            _lifecycle.Move(LifecycleState.Destroyed);
            // The store is cleared on every destroy in this stub, unlike AndroidX, which keeps it
            // across a configuration change.
            _viewModelStore.Clear();
            base.OnDestroy();
        }
    }
}
