/*
 * Drives the notification settings screen: whether the OS permission screen is shown, the in-app
 * notifications toggle, and the chosen up-next frequency. The view assigns NavigationService and
 * calls ViewWillAppear, which loads the permission state and the stored values from IUserService.
 * Flipping the toggle writes straight through to IUserService.HasEnabledNotifications, then starts
 * an async register or unregister call; if the API rejects it, the stored flag is put back and the
 * view is told. RequestInProgress keeps these calls from overlapping, and screen views, taps and
 * failures are logged to analytics.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.RalteMex.Notifications
{
    public class NotificationSettingsViewModel : ViewModelBase
    {
        /// <summary>
        /// Screen names, action names and dictionary keys passed to the analytics logger; changing
        /// them changes the events recorded.
        /// </summary>
        const string NotificationSettingsScreenName = "Notifications";
        const string UnderstandingNotificationsActionName = "more_info";
        const string OpenSystemSettingsActionName = "open_settings";
        const string NotificationToggleActionName = "Allow notifications";
        const string ErrorActionName = "error";
        const string EventInfoKey = "Label";
        const string ErrorInfoKey = "Error";
        /// <summary>
        /// Sent as the Error value when a call fails, so analytics can tell a failed register from
        /// a failed unregister.
        /// </summary>
        const string RegisterRequest = "Register for notifications request";
        const string UnregisterRequest = "Unregister from notifications request";

        private readonly IUserService _userService;
        private readonly IAnalyticsLogger _analyticsLogger;
        /// <summary>
        /// Stays 0 until ViewWillAppear copies the stored lots-away count, and both display strings
        /// are null for 0.
        /// </summary>
        private int _selectedNotificationOption;
        private bool _shouldDisplayNoPermissionScreen;
        private bool _shouldDisplayLoading;
        private bool _requestInProgress;

        private void LogViewWillAppear()
        {
            _analyticsLogger.LogState(NotificationSettingsScreenName);
        }

        private void LogNotificationToggleAction()
        {
            // Reads the live toggle state, which is why OnNotificationToggleTapped calls this only
            // after flipping it, recording the state the user ended on.
            var eventInfo = new Dictionary<string, string>
            {
                [EventInfoKey] = HasEnabledInAppNotifications ? "enabled" : "disabled"
            };

           _analyticsLogger.LogAction(NotificationToggleActionName, eventInfo);
        }

        private void LogUnderstandNotificationsAction()
        {
            _analyticsLogger.LogAction(UnderstandingNotificationsActionName);
        }

        private void LogOpenSettingsAction()
        {
            _analyticsLogger.LogAction(OpenSystemSettingsActionName);
        }

        private void LogNotificationSelectedFailure(string failureReason)
        {
            var eventInfo = new Dictionary<string, string>
            {
                [ErrorInfoKey] = failureReason
            };

            _analyticsLogger.LogAction(ErrorActionName, eventInfo);
        }

        public NotificationSettingsViewModel(IUserService userService, IAnalyticsLogger analyticsLogger)
        {
            _userService = userService;
            _analyticsLogger = analyticsLogger;
            ViewState = new ViewState();
            // None of these commands has a can-execute check, so every tap reaches its handler.
            OpenSettingsCommand = new RelayCommand(OnOpenSettingsTapped);
            OpenUpNextFrequencyPickerCommand = new RelayCommand(OnOpenUpNextFrequencyTapped);
            OpenLearnMoreCommand = new RelayCommand(OnLearnMoreAboutNotificationsTapped);
            HasEnabledNotificationsCommand = new RelayCommand(OnNotificationToggleTapped);
        }

        public INavigationService NavigationService { get; set; }
        public ViewState ViewState { get; }
        public RelayCommand OpenSettingsCommand { get; }
        public RelayCommand OpenUpNextFrequencyPickerCommand { get; }
        public RelayCommand OpenLearnMoreCommand { get; }
        public RelayCommand HasEnabledNotificationsCommand { get; }

        public string Title => AppResources.NotificationsScreenTitle;
        public string NotificationsDisabledHeader => AppResources.NotificationsDisabledHeaderText;
        public string NotificationsDisabledTitle => AppResources.NotificationsDisabledTitle;
        public string NotificationsDisabledMessage => AppResources.NotificationsDisabledMessage;
        /// <summary>
        /// Mixes platforms: this property gives the Android instruction text, while the three step
        /// properties below give the iOS step texts.
        /// </summary>
        public string NotificationsDisabledInstructions => AppResources.AndroidNotificationsDisabledInstructions;
        public string NotificationsDisabledInstructionsStep1 => AppResources.IosNotificationsDisabledInstructionsStep1;
        public string NotificationsDisabledInstructionsStep2 => AppResources.IosNotificationsDisabledInstructionsStep2;
        public string NotificationsDisabledInstructionsStep3 => AppResources.IosNotificationsDisabledInstructionsStep3;
        public string NotificationsDisabledWarningTitle => AppResources.NotificationsDisabledWarningTitle;
        public string NotificationsDisabledWarningMessage => AppResources.NotificationsDisabledWarningMessage;
        public string OpenSettingsButtonTitle => AppResources.OpenSettingsButtonTitle;

        public string NotificationsPageTrackedLotsTitle => AppResources.TrackedLotsTitle;
        public string NotificationsPageUpNextFrequencyButtonHeader => AppResources.NotificationUpNextFrequencyHeaderTitle;

        public string NotificationsEnabledToggleTitle => AppResources.AllowNotifications;
        public string AllowNotificationsDisabledInfo => AppResources.AllowNotificationsDisabledInfo;
        public string AllowNotificationsDisabledPlaceholder => AppResources.AllowNotificationsDisabledInfoPlaceholder;

        public string CheckingPermissionText => AppResources.CheckingNotificationsPermission;
        public string SnackbarMessageSuccessful => AppResources.NotificationsFrequencySuccessMessage;
        public string SnackbarMessageFailure => AppResources.NotificationsFrequencyErrorMessage;

        public bool ShouldDisplayNoPermissionScreen
        {
            get => _shouldDisplayNoPermissionScreen;
            set => Set(ref _shouldDisplayNoPermissionScreen, value);
        }

        /// <summary>
        /// Has no backing field: it reads and writes IUserService.HasEnabledNotifications directly
        /// and raises no change event itself, so callers raise it where the UI must refresh.
        /// </summary>
        public bool HasEnabledInAppNotifications
        {
            get => _userService.HasEnabledNotifications;

            set
            {
                // The write is refused when the value is unchanged or while a register or
                // unregister request runs.
                if (value == _userService.HasEnabledNotifications || RequestInProgress) return;
                // Stored before the server call so the UI shows the new state at once; the async
                // methods restore the old value if the API fails.
                _userService.HasEnabledNotifications = value;

                // Both calls are started without being awaited, so the setter returns before the
                // request completes.
                if (value)
                    RegisterForNotifications();
                else
                    UnregisterFromNotifications();
            }
        }

        public bool ShouldDisplayLoading
        {
            get => _shouldDisplayLoading;
            set => Set(ref _shouldDisplayLoading, value);
        }

        public bool RequestInProgress
        {
            get => _requestInProgress;
            set => Set(ref _requestInProgress, value);
        }

        public string UnderstandingNotificationsButtonTitle => AppResources.MoreAboutNotificationsTitle;
        public int SelectedNotificationOption
        {
            get => _selectedNotificationOption;
            set
            {
                // Set returns true only on a real change, so the two dependent display strings are
                // re-announced only then.
                if (Set(ref _selectedNotificationOption, value))
                {
                    RaisePropertyChanged(nameof(NotificationOptionDisplayValue));
                    RaisePropertyChanged(nameof(NotificationOptionDescriptionDisplayValue));
                }
            }
        }

        public string NotificationOptionDisplayValue
        {
            get
            {
                // Maps the lots-away count to its title; 10 gives the ten-lots title, while any
                // value other than 5, 10 or 15, including the initial 0, gives null.
                return SelectedNotificationOption switch
                {
                    5 => AppResources.FiveLotsAwayTitle,
                    10 => AppResources.TenLotsAwayTitle,
                    15 => AppResources.FifteenLotsAwayTitle,
                    _ => null
                };
            }
        }

        public string NotificationOptionDescriptionDisplayValue
        {
            get
            {
                return SelectedNotificationOption switch
                {
                    5 => AppResources.FiveLotsAwayDescription,
                    10 => AppResources.TenLotsAwayDescription,
                    15 => AppResources.FifteenLotsAwayDescription,
                    _ => null
                };
            }
        }

        /// <summary>
        /// Shows the loading state while it asks the navigation service whether the no-permission
        /// screen applies, then copies the stored frequency and toggle state from the user service
        /// before hiding it.
        /// </summary>
        public async void ViewWillAppear()
        {
            LogViewWillAppear();
            ShouldDisplayLoading = true;
            // The await yields here, so the loading state stays visible while the permission check
            // runs and the remaining steps run after it completes.
            ShouldDisplayNoPermissionScreen = await NavigationService?.ShouldDisplayNoPermissionScreen();
            SelectedNotificationOption = _userService.UpNextNotificationsLotsAway;
            HasEnabledInAppNotifications = _userService.HasEnabledNotifications;
            ShouldDisplayLoading = false;
        }

        private void OnOpenSettingsTapped()
        {
            LogOpenSettingsAction();
            NavigationService?.NavigateToAppSystemSettings();
        }

        private void OnNotificationToggleTapped()
        {
            // When the setter refuses the write, raising the change anyway makes the bound switch
            // snap back to the stored state.
            HasEnabledInAppNotifications = !HasEnabledInAppNotifications;
            RaisePropertyChanged(nameof(HasEnabledInAppNotifications));
            LogNotificationToggleAction();
        }

        private void OnOpenUpNextFrequencyTapped()
        {
            NavigationService?.NavigateToUpNextFrequencyPicker();
        }

        private void OnLearnMoreAboutNotificationsTapped()
        {
            LogUnderstandNotificationsAction();
            NavigationService?.NavigateToUnderstandingtNotifications();
        }

        private async void RegisterForNotifications()
        {
            // A second toggle while a request runs is ignored by the setter before the stored
            // flag changes.
            if (RequestInProgress) return;
            // Set before the await so the setter and the other request method see a request as
            // busy; the finally block clears it on every exit, including the cancellation return.
            RequestInProgress = true;

            try
            {
                // Passes a null lots-away count, unlike the frequency picker, which passes the
                // chosen count.
                await _userService.RegisterForNotificationsAsync(default(int?));
                NavigationService?.OnSelectionChangeSuccessful();
            }
            catch (RequestCanceledDueToNoReauthException)
            {
                // A cancellation for lack of reauthentication keeps the optimistic flag and
                // reports neither success nor failure; the finally block still clears
                // RequestInProgress.
                return;
            }
            catch (ApiException)
            {
                // Reverts the optimistic write, raises the change so the toggle shows the restored
                // value, then tells the view the change failed.
                _userService.HasEnabledNotifications = false;
                RaisePropertyChanged(nameof(HasEnabledInAppNotifications));
                NavigationService?.OnSelectionChangeFailed();
                LogNotificationSelectedFailure(RegisterRequest);
            }
            finally
            {
                RequestInProgress = false;
            }
        }

        /// <summary>
        /// Mirror of RegisterForNotifications: removes the device registration, and on an API
        /// failure restores the flag to true.
        /// </summary>
        private async void UnregisterFromNotifications()
        {
            if (RequestInProgress) return;
            RequestInProgress = true;

            try
            {
                await _userService.UnregisterDeviceAsync();
                NavigationService?.OnSelectionChangeSuccessful();
            }
            catch (RequestCanceledDueToNoReauthException)
            {
                return;
            }
            catch (ApiException)
            {
                _userService.HasEnabledNotifications = true;
                RaisePropertyChanged(nameof(HasEnabledInAppNotifications));
                NavigationService?.OnSelectionChangeFailed();
                LogNotificationSelectedFailure(UnregisterRequest);
            }
            finally
            {
                RequestInProgress = false;
            }
        }

        /// <summary>
        /// Implemented by the view layer: navigation targets, success and failure feedback for
        /// toggle changes, and the async permission check awaited in ViewWillAppear.
        /// </summary>
        public interface INavigationService
        {
            void NavigateToAppSystemSettings();
            void NavigateToUpNextFrequencyPicker();
            void NavigateToUnderstandingtNotifications();
            void OnSelectionChangeSuccessful();
            void OnSelectionChangeFailed();
            Task<bool> ShouldDisplayNoPermissionScreen();
        }
    }
}
