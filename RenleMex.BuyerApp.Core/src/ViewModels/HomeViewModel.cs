/*
 * Backs the home screen by supplying localized labels and logging a successful-login analytics
 * action when the screen loads with analytics parameters. On each appearance it sends the user to
 * onboarding if it has not been seen yet, and it triggers the app version check once per view
 * model instance. The view is expected to call ViewDidLoad and ViewDidAppear, and it must set
 * NavigationService beforehand for onboarding navigation to happen.
 */
using System.Collections.Generic;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Data;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Persistence;
using GalaSoft.MvvmLight;

namespace RenleMex.BuyerApp.Core.ViewModels
{
    public class HomeViewModel : ViewModelBase
    {
        private const string SuccessfulLoginAction = "SuccessfulLogin";

        private IUserService _userService;
        private IVersionAcknowledgementService _versionAcknowledgementService;
        /// <summary>
        /// Guards the version check so that later appearances of the same instance skip it.
        /// </summary>
        private bool _hasCheckedForAppUpdates = false;
        private IAnalyticsLogger _analyticsLogger;

        public class Input
        {
            public Dictionary<string, string> AnalyticsParameters { get; set; }
        }

        public HomeViewModel(IUserService userService, IVersionAcknowledgementService versionAcknowledgementService, IAnalyticsLogger analyticsLogger, Input input)
        {
            _userService = userService;
            _versionAcknowledgementService = versionAcknowledgementService;
            _analyticsLogger = analyticsLogger;
            HomeInput = input;
        }

        private void LogSuccessfulLogin()
        {
            // Only reached when AnalyticsParameters is non-null, because ViewDidLoad checks this
            // before calling.
            _analyticsLogger.LogAction(SuccessfulLoginAction, HomeInput.AnalyticsParameters, false);
        }

        public string HomeText => AppResources.Home;

        public string SalesText => AppResources.SalesTabTitle;

        public string UpNextVehiclesText => AppResources.UpNext;

        public string SearchVehicleText => AppResources.SearchVehicle;

        public string RalteMexText => AppResources.RalteMex;

        public INavigationService NavigationService { get; set; }

        public UserInfoResponse UserInfoResponse { get; set; }

        public interface INavigationService
        {
            void NavigateToOnboardingScreen();
        }

        private Input HomeInput { get; set; }

        public void ViewDidLoad()
        {
            if (HomeInput?.AnalyticsParameters != null)
            {
                LogSuccessfulLogin();
            }
        }

        public void ViewDidAppear()
        {
            if (!_userService.HasSeenOnboardingScreen)
            {
                // Checked on every appearance, and skipped silently when no navigation service has
                // been set.
                NavigationService?.NavigateToOnboardingScreen();
            }

            if(!_hasCheckedForAppUpdates)
            {
                CheckApplicationVersion();
                // Set right after the call returns, whatever the outcome of the check.
                _hasCheckedForAppUpdates = true;
            }
        }

        public void CheckApplicationVersion()
        {
            _versionAcknowledgementService.CheckApplicationVersionThroughFireAndForget();
        }
    }
}
