/*
 * Backs the settings screen. It builds three entries (tutorial, feedback and log out) whose
 * actions log an analytics event and call the optional navigation service. Log-out does this only
 * after confirmation through the dialog service. Assigning SelectedSetting runs that entry's
 * action, so the view only needs to bind the selection. The view reports appearance and feedback
 * outcomes through public methods so they are logged too.
 */
using System.Collections.ObjectModel;
using Autofac;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Configuration;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.Settings
{
    public class SettingsViewModel : ViewModelBase
    {
        private const string SettingsStateName = "Settings";
        private const string LogOutActionName = "Logout";
        private const string OnboardingActionName = "AppTutorial";
        private const string FeedbackActionName = "Feedback";
        private const string FeedbackSubmittedActionName = "Feedback_Submitted";
        private const string FeedbackCancelledActionName = "Feedback_Cancelled";

        private IAnalyticsLogger _analyticsLogger;

        private IUserService _userService;
        private SettingsEntryViewModel _selectedSetting;

        #region Analytics
        
        private void LogViewWillAppear()
        {
            _analyticsLogger.LogState(SettingsStateName, null);
        }

        private void LogOnboardingNavigation()
        {
            _analyticsLogger.LogAction(OnboardingActionName, null);
        }

        private void LogFeedbackNavigation()
        {
            _analyticsLogger.LogAction(FeedbackActionName, null);
        }

        private void LogLogOutAction()
        {
            _analyticsLogger.LogAction(LogOutActionName, null);
        }

        private void LogFeedbackSubmitted()
        {
            _analyticsLogger.LogAction(FeedbackSubmittedActionName, null);
        }

        private void LogFeedbackCancelled()
        {
            _analyticsLogger.LogAction(FeedbackCancelledActionName, null);
        }

        #endregion

        public SettingsViewModel(
            IUserService userService, 
            IAnalyticsLogger analyticsLogger, 
            ICurrentAppVersion appVersion,
            IDialogService dialogService)
        {
            _analyticsLogger = analyticsLogger;

            _userService = userService;

            DialogService = dialogService;
            
            // This order is the display order. Each factory receives the handler its row runs when
            // selected.
            SettingsList = new ObservableCollection<SettingsEntryViewModel>
            {
                SettingsEntryViewModel.Onboarding(NavigateToOnboarding),
                SettingsEntryViewModel.Feedback(NavigateToFeedback),
                SettingsEntryViewModel.LogOut(LogOutClickedAsync)
            };

            // Built once. VersionFormat receives the version as {0} and the version code as {1}.
            AppVersion = string.Format(AppResources.VersionFormat, appVersion.Version, appVersion.VersionCode);
        }

        public INavigationService NavigationService { get; set; }

        public IDialogService DialogService { get; }
        
        public SettingsEntryViewModel SelectedSetting
        {
            get
            {
                return _selectedSetting;
            }

            set
            {
                // Every assignment runs the action, even re-selecting the same entry. No
                // PropertyChanged is raised here.
                _selectedSetting = value;

                HandleSettingSelectionChanged(_selectedSetting);
            }
        }
        
        public string ScreenTitle => AppResources.Settings;

        public ObservableCollection<SettingsEntryViewModel> SettingsList { get; }

        public string AppVersion { get; }

        #region

        public void ViewWillAppear()
        {
            LogViewWillAppear();
        }

        /// <summary>
        /// Called by the view when feedback is sent, only to log it. OnFeedbackCancelled does the
        /// same for a cancel.
        /// </summary>
        public void OnFeedbackSubmitted()
        {
            LogFeedbackSubmitted();
        }

        public void OnFeedbackCancelled()
        {
            LogFeedbackCancelled();
        }

        #endregion

        private void HandleSettingSelectionChanged(SettingsEntryViewModel viewModel)
        {
            // A null selection or an entry without an action is ignored.
            viewModel?.OnSelected?.Invoke();
        }

        /// <summary>
        /// This is async void because it is passed as a plain Action. Nothing happens when the user
        /// answers No.
        /// </summary>
        private async void LogOutClickedAsync()
        {
            var isLogOutConfirmed = await DialogService
                .ShowMessage(
                    AppResources.LogOutConfirmationTitle, 
                    AppResources.LogOutConfirmationMessage, 
                    AppResources.Yes, 
                    AppResources.No);

            if (isLogOutConfirmed)
            { 
                // The event is logged before LogOut runs, which is called with removeUpNextFreq
                // false before returning to the splash screen.
                LogLogOutAction();
                _userService.LogOut(removeUpNextFreq: false);
                NavigationService?.NavigateToSplashScreen();
            }
        }

        private void NavigateToOnboarding()
        {
            // Analytics is logged even when no navigation service is set and the navigation is
            // skipped.
            LogOnboardingNavigation();

            NavigationService?.NavigateToOnboarding();
        }

        private void NavigateToFeedback()
        {
            LogFeedbackNavigation();

            NavigationService?.NavigateToFeedback();
        }

        public interface INavigationService
        {
            void NavigateToOnboarding();

            void NavigateToFeedback();

            void NavigateToSplashScreen();
        }
    }
}
