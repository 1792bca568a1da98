/*
 * Application class for the Android buyer app. OnCreate runs once at process start and, in order,
 * registers dependencies, starts App Center and the Adobe SDK, subscribes to session logout and
 * reauthentication events, and creates two notification channels. The class also supplies platform
 * services: a Firebase-backed device token for push registration, and opening a URL in an outside
 * app. The static Current lets other code reach the running instance once OnCreate has set it.
 */
using System;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Util;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Configuration;
using RenleMex.BuyerApp.Core.Data;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.Views.Navigation;
using RenleMex.BuyerApp.Droid.Activities.Startup;
using RenleMex.BuyerApp.Droid.Configuration;
using RenleMex.BuyerApp.Droid.DependencyInjection;
using RenleMex.BuyerApp.Droid.Notifications;
using Com.Adobe.Marketing.Mobile;
using Java.Interop;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Xamarin.Android.Net;

namespace RenleMex.BuyerApp.Droid
{
    /// <summary>
    /// AllowBackup = false keeps the app's data out of Android's backup and restore.
    /// </summary>
    [Application(AllowBackup = false)]
    public class BuyerApp : Application, INotificationDeviceTokenService, IUrlOpener
    {
        /// <summary>
        /// Android calls this JNI handle constructor when it creates the Application, so it must
        /// stay even though it only passes to the base class.
        /// </summary>
        public BuyerApp(IntPtr handle, JniHandleOwnership ownerShip) : base(handle, ownerShip)
        {
        }

        /// <summary>
        /// Null until OnCreate runs.
        /// </summary>
        public static BuyerApp Current { get; private set; }

        public bool Initialized { get; set; }

        public override void OnCreate()
        {
            base.OnCreate();

            // Set before any registration runs, so code reached from the calls below can already
            // use Current.
            Current = this;

            // Runs before the session handlers are attached, because they read
            // SessionReauthenticationService and UserService from DependencyLocator.Current.
            RegisterDependencies();

            RegisterAppCenter();

            RegisterAdobeAnalytics();

            RegisterSessionExpired();
            RegisterSessionRenewed();

            RegisterUpNextNotificationChannel();

            RegisterSuspendedProxyNotificationChannel();

            ConfigureDebuggableWebView();
        }

        public void NavigateToSplashScreen()
        {
            var intent = SplashActivity.NewClearHistoryIntent(this);
            StartActivity(intent);
        }

        /// <summary>
        /// Returns the Firebase token with a fixed "gcm" platform tag. A null or empty token throws
        /// RequestDeviceTokenException, so callers must catch it and retry later.
        /// </summary>
        public async System.Threading.Tasks.Task<DeviceNotificationData> RequestDeviceTokenAsync()
        {
            var tokenReader = new FirebaseTokenReader();
            var notificationToken = await tokenReader.ReadTokenAsync();
            if (!string.IsNullOrEmpty(notificationToken))
            {
                return new DeviceNotificationData { DeviceToken = notificationToken, Platform = "gcm" };
            }

            throw new RequestDeviceTokenException("Token not generated yet");
        }

        public void UnregisterFromNotifications()
        {
        }

        public void OpenUrl(string url)
        {
            var intent =
                new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));

            // Starting an activity from an Application context, not an Activity, needs the NewTask
            // flag, or Android throws at StartActivity.
            intent.AddFlags(ActivityFlags.NewTask);
            StartActivity(intent);
        }

        private void RegisterUpNextNotificationChannel()
        {
            var notificationManager = NotificationManager.FromContext(this);

            var upNextChannelId = GetString(Resource.String.up_next_channel);
            var importance = NotificationImportance.Max;

            // The channel id is also used as its visible name. Creating a channel whose id already
            // exists on later launches does not reset the importance the user chose.
            var channel = new NotificationChannel(upNextChannelId, upNextChannelId, importance);

            notificationManager.CreateNotificationChannel(channel);
        }

        private void RegisterSuspendedProxyNotificationChannel()
        {
            var notificationManager = NotificationManager.FromContext(this);

            var suspendedProxyId = GetString(Resource.String.suspended_proxy_channel);
            var importance = NotificationImportance.Max;

            var channel = new NotificationChannel(suspendedProxyId, suspendedProxyId, importance);

            notificationManager.CreateNotificationChannel(channel);
        }

        private void RegisterDependencies()
        {
            // Passes a factory rather than one instance, so a new AndroidMessageHandler can be
            // made each time the factory is called.
            DependencyLocator.Current.RegisterDependencies(() => new AndroidMessageHandler(), new PlatformModule());
            DependencyLocator.Current.SyncCulture();
        }

        private void RegisterAppCenter()
        {
            AppCenter.Start(PlatformConfiguration.Current.AppCenterToken,
                typeof(Crashes), typeof(Analytics));
        }

        private void RegisterAdobeAnalytics()
        {
            // The Adobe SDK needs the Application set before any extension is registered or
            // ACPCore.Start is called.
            ACPCore.Application = this;

            try
            {
                AEPAssurance.RegisterExtension();
                ACPIdentity.RegisterExtension();
                ACPAnalytics.RegisterExtension();
                ACPLifecycle.RegisterExtension();
                AdobeTarget.RegisterExtension();

                // Configuration and lifecycle tracking happen in the start callback. Any exception
                // from registering or starting is swallowed, so launch goes on without analytics.
                ACPCore.Start(new CoreStartCompletionCallback());
            }
            catch { }
        }

        private void RegisterSessionExpired()
        {
            DependencyLocator.Current.SessionReauthenticationService.WeakLoggedOut += OnLoggedOut;
        }

        private void RegisterSessionRenewed()
        {
            DependencyLocator.Current.SessionReauthenticationService.WeakReauthenticated += OnReauthenticated;
        }

        private void OnLoggedOut(object sender, EventArgs e)
        {
            // A logout from anywhere in the app returns the user to the splash screen, with the
            // back stack cleared.
            NavigateToSplashScreen();
        }

        /// <summary>
        /// async void because it is an event handler. The catch keeps a failed notification
        /// re-registration from escaping, which would otherwise crash the process.
        /// </summary>
        private async void OnReauthenticated(object sender, EventArgs e)
        {
            try
            {
                await DependencyLocator.Current.UserService.RegisterForNotificationsAsync();
            }
            catch { }
        }

        private void ConfigureDebuggableWebView()
        {
        }

        /// <summary>
        /// Derives from Java.Lang.Object so a .NET class can implement the Java IAdobeCallback
        /// interface. Call ignores its argument, sets the app id from AppConfiguration, then starts
        /// lifecycle tracking with no extra data.
        /// </summary>
        internal class CoreStartCompletionCallback : Java.Lang.Object, IAdobeCallback
        {
            public void Call(Java.Lang.Object callback)
            {
                ACPCore.ConfigureWithAppID(AppConfiguration.Current.AdobeTargetAppId);
                ACPCore.LifecycleStart(null);
            }
        }
    }
}
