using Android.OS;
using AndroidX.AppCompat.App;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Droid.Activities.Startup;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using GalaSoft.MvvmLight.Helpers;

namespace RenleMex.BuyerApp.Droid.Activities
{
    /// <summary>
    /// Base of the app's activities. When Android restarts the process straight into one of them,
    /// the app's registrations are missing: AppRestarted is then true, the activity finishes and
    /// the app starts again from the splash screen, with a fresh task.
    /// </summary>
    public class BaseActivity : AppCompatActivity
    {
        protected bool AppRestarted { get; private set; }

        protected List<Binding> Bindings { get; } = new List<Binding>();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            AppRestarted = !DependencyLocator.Current.IsRegistered;
            // The splash screen itself only bails out, so it never restarts itself.
            if (AppRestarted && this is not SplashActivity)
            {
                StartActivity(SplashActivity.NewClearHistoryIntent(this));
                Finish();
            }
        }

        /// <summary>Dialogs and the version prompt show on the activity in front.</summary>
        protected override void OnResume()
        {
            base.OnResume();
            DialogService.Current.AttachActivity(this);
            VersionAcknowledgementDialogService.Current.AttachActivity(this);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Bindings.DetachAll();
        }
    }
}
