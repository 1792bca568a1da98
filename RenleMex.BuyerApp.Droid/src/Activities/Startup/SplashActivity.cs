/*
 * The launcher screen lets its view model choose the route once the screen has appeared, then
 * carries that choice out: login or home. Intents built by the static factories store an
 * activation type as an extra, plus a registration number for a suspended-bid notification; a
 * plain launch or a link carries the default type. On the way home, HandleActivation first gives
 * the deep link handler a chance to take the user elsewhere, checking notification types before
 * any URI in the intent data. Only an activation it did not route falls back to home with an empty
 * input, and either way the splash finishes.
 */
using Android.App;
using Android.Content;
using Android.OS;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.DeepLink;
using RenleMex.BuyerApp.Core.ViewModels;
using RenleMex.BuyerApp.Core.ViewModels.Startup;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;

namespace RenleMex.BuyerApp.Droid.Activities.Startup
{
    /// <summary>
    /// The launcher. It sends a signed-in user home and anyone else to login; a link or a
    /// notification it was opened with goes, once signed in, to the view model's DeepLinkHandler.
    /// </summary>
    [Activity(Label = "RenleMex", Theme = "@style/AppTheme.NoActionBar", MainLauncher = true, Exported = true)]
    [IntentFilter(new[] { Intent.ActionView }, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable }, DataScheme = "http", DataHost = "127.0.0.1", DataPort = "5080", DataPath = "/deeplink/search")]
    public class SplashActivity : BaseActivity, SplashViewModel.INavigationService
    {
        // Extra holding the activation type as an int; a missing extra reads back as Default.
        private const string ActivationTypeKey = "SplashActivityActivationType";
        // Extra for the registration number sent with a suspended-bid notification.
        private const string RegistrationNumberKey = "RegistrationNumber";

        private SplashViewModel _viewModel;

        /// <summary>
        /// Starts the app again from a fresh task, with every other screen closed.
        /// </summary>
        public static Intent NewClearHistoryIntent(Context context)
        {
            return NewIntent(context, SplashActivityActivationType.Default)
                .AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
        }

        // With NewTask and ClearTop, if a splash is already in the task, the screens above it are
        // closed rather than a new one stacking on them.
        public static Intent NewUpNextNotificationIntent(Context context)
        {
            return NewIntent(context, SplashActivityActivationType.UpNextNotification)
                .AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);
        }

        // The registration number travels as a string extra and is handed unchanged to the handler
        // in HandleActivation.
        public static Intent NewSuspendedBidNotificationIntent(Context context, string registrationNumber)
        {
            return NewIntent(context, SplashActivityActivationType.SuspendedProxyBidNotification)
                .PutExtra(RegistrationNumberKey, registrationNumber)
                .AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);
        }

        // Every factory goes through here, so each intent carries an activation type.
        private static Intent NewIntent(Context context, SplashActivityActivationType activationType)
        {
            return new Intent(context, typeof(SplashActivity))
                .PutExtra(ActivationTypeKey, (int)activationType);
        }

        #region SplashViewModel.INavigationService

        public void NavigateHome()
        {
            // HomeActivity reads its input from the intent's extras, so an empty input goes along.
            if (!HandleActivation())
                StartActivity(HomeActivity.NewIntent(this, new HomeViewModel.Input()));

            Finish();
        }

        public void NavigateToLogIn()
        {
            StartActivity(LoginActivity.NewIntent(this));
            // Finish keeps the splash out of the back stack behind the login.
            Finish();
        }

        #endregion

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (AppRestarted)
                return;

            _viewModel = ViewModelProviders.Of(this).Get(() => DependencyLocator.Current.CreateSplashViewModel());
            _viewModel.NavigationService = this;
            // The as cast leaves DeepLinkHandler null when the located handler is of another type;
            // HandleActivation then returns false and the user goes home normally.
            _viewModel.DeepLinkHandler = DependencyLocator.Current.DeepLinkHandler as DeepLinkHandler;

            SetContentView(Resource.Layout.activity_splash);
        }

        protected override void OnResume()
        {
            base.OnResume();

            if (AppRestarted)
                return;

            _viewModel.ViewDidAppear();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (AppRestarted)
                return;

            // Cleared so that a late call from the view model does not reach a finished activity.
            _viewModel.NavigationService = null;
        }

        /// <summary>
        /// True when the notification or link this screen was opened with took the user on.
        /// </summary>
        private bool HandleActivation()
        {
            var deepLinkHandler = _viewModel.DeepLinkHandler;
            if (deepLinkHandler == null)
                return false;

            // For example, an intent from NewUpNextNotificationIntent carries UpNextNotification,
            // so the up-next handler runs and true comes back; a launcher tap has no extra, reads
            // as Default, matches no case and falls through to the link check.
            switch ((SplashActivityActivationType)Intent.GetIntExtra(ActivationTypeKey, (int)SplashActivityActivationType.Default))
            {
                case SplashActivityActivationType.UpNextNotification:
                    deepLinkHandler.HandleUpNextNotificationResponse();
                    return true;
                case SplashActivityActivationType.SuspendedProxyBidNotification:
                    deepLinkHandler.HandleSuspendedBidNotificationResponse(Intent.GetStringExtra(RegistrationNumberKey));
                    return true;
            }

            // The link is used only if intent data is present, parses as an absolute URI and the
            // handler accepts it; any failure returns false, and NavigateHome then starts the home
            // screen.
            if (Intent.Data == null || !System.Uri.TryCreate(Intent.Data.ToString(), UriKind.Absolute, out var uri) || !deepLinkHandler.ShouldHandleUri(uri))
                return false;

            deepLinkHandler.HandleUrl(uri);
            return true;
        }
    }
}
