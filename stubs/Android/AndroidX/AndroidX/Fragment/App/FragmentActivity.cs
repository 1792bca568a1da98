// Stand-in for AndroidX.Fragment.App.FragmentActivity (see stubs/Android/README.md): drives its FragmentManager with its own lifecycle.
using Android.OS;
using AndroidX.Activity;

namespace AndroidX.Fragment.App
{
    public partial class FragmentActivity : ComponentActivity
    {
        FragmentManager _supportFragmentManager;

        public FragmentActivity()
        {
        }

        public FragmentManager SupportFragmentManager => _supportFragmentManager ??= new FragmentManager(this);

        internal override bool HandleFragmentBack() => SupportFragmentManager.HandleBack();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SupportFragmentManager.DispatchState(Fragment.Created);
        }

        protected override void OnStart()
        {
            base.OnStart();
            SupportFragmentManager.DispatchState(Fragment.ViewCreated);
            SupportFragmentManager.DispatchState(Fragment.Started);
        }

        protected override void OnResume()
        {
            base.OnResume();
            SupportFragmentManager.DispatchState(Fragment.Resumed);
        }

        protected override void OnPause()
        {
            SupportFragmentManager.DispatchState(Fragment.Started);
            base.OnPause();
        }

        protected override void OnStop()
        {
            SupportFragmentManager.DispatchState(Fragment.ViewCreated);
            base.OnStop();
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            // Fragments' OnSaveInstanceState runs here, but nothing reaches outState, and OnCreate
            // never restores fragments. The library saves its fragment state there and rebuilds
            // from it.
            SupportFragmentManager.DispatchSaveInstanceState();
        }

        protected override void OnDestroy()
        {
            SupportFragmentManager.DispatchState(Fragment.Initializing);
            base.OnDestroy();
        }
    }
}
