/*
 * Drives the screen shown after a successful login, where the user can save their password for
 * biometric sign-in or skip that step. The navigator sets Input (email, password and analytics
 * parameters) before either command runs, and both commands read it. Confirm records the email on
 * the user service, then stores the password through the biometric service. If storing fails, a
 * dialog offers a retry, and this repeats until storing succeeds or the user cancels, which clears
 * the email again. Skip sets a flag on the user service. Both paths end by navigating home with
 * the same analytics parameters.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.Views;

namespace RenleMex.BuyerApp.Core.ViewModels.Startup
{
    public class BiometricEnrollmentViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        private IUserService _userService;
        private IBiometricAuthenticationService _biometricAuthenticationService;
        private IBiometricEnrollmentUiInfo _uiInfo;
        private IAnalyticsLogger _analyticsLogger;

        private const string ScreenState = "Biometric_enrollment";
        private const string ConfirmActionName = "BiometricEnrollmentConfirmed";
        private const string SkipActionName = "BiometricEnrollmentSkipped";

        public BiometricEnrollmentViewModel(IUserService userRepository, IBiometricAuthenticationService biometricAuthenticationService, IBiometricEnrollmentUiInfo uiInfo, IAnalyticsLogger analyticsLogger, IDialogService dialogService)
        {
            _userService = userRepository;
            _biometricAuthenticationService = biometricAuthenticationService;
            _uiInfo = uiInfo;
            _analyticsLogger = analyticsLogger;

            DialogService = dialogService;

            // RelayCommand takes an Action, so this async lambda is async void: the command
            // returns at the first await inside ConfirmSelected, and no caller awaits its
            // completion.
            ConfirmCommand = new GalaSoft.MvvmLight.Command.RelayCommand(async () => await ConfirmSelected());
            SkipCommand = new GalaSoft.MvvmLight.Command.RelayCommand(SkipSelected);
        }


        /// <summary>
        /// Carries the credentials and analytics parameters handed over from login; the
        /// parameterless constructor allows construction with property initializers.
        /// </summary>
        public class BiometricEnrollmentInput
        {
            public BiometricEnrollmentInput(string email, string password, Dictionary<string, string> analyticsParameters)
            {
                Email = email;
                Password = password;
                AnalyticsParameters = analyticsParameters;
            }

            public BiometricEnrollmentInput()
            {
            }

            public string Email { get; set; }
            public string Password { get; set; }
            public Dictionary<string, string> AnalyticsParameters { get; set; }
        }

        /// <summary>
        /// Must be set before ConfirmCommand or SkipCommand executes, since both read
        /// Input.AnalyticsParameters and confirm also reads Email and Password.
        /// </summary>
        public BiometricEnrollmentInput Input { get; set; }

        public interface INavigationService
        {
            void NavigateHome(HomeViewModel.Input input);
        }

        /// <summary>
        /// Reported to the view through CurrentAuthenticationType; the value in use is decided by
        /// the injected IBiometricEnrollmentUiInfo, not by this class.
        /// </summary>
        public enum AuthenticationType
        {
            FaceRecognition,
            FingerprintRecognition,
            AtLeastOne,
            None
        }

        public string TitleMessage => _uiInfo.TitleMessage;

        public string DescriptionMessage => _uiInfo.DescriptionMessage;

        public string DisclaimerMessage => Resx.AppResources.BiometricEnrollmentDisclaimerFullMessage;

        public string DisclaimerBoldMessage => Resx.AppResources.BiometricEnrollmentDisclaimerBoldMessage;

        public string ConfirmButtonText => _uiInfo.ConfirmButtonText;

        public string SkipButtonText => Resx.AppResources.SkipBiometricAuthenticationMessage;

        public AuthenticationType CurrentAuthenticationType => _uiInfo.AuthenticationType;


        public GalaSoft.MvvmLight.Command.RelayCommand ConfirmCommand { get; private set; }
        public GalaSoft.MvvmLight.Command.RelayCommand SkipCommand { get; private set; }

        public INavigationService NavigationService { get; set; }

        public IDialogService DialogService { get; }

        public void ViewWillAppear()
        {
            LogViewWillAppear();
        }

        public void SkipSelected()
        {
            LogBiometricEnrollmentSkipped();

            // LoginViewModel reads this flag and stops routing to enrollment on later logins once
            // it is true.
            _userService.SkippedBiometricEnrollment = true;

            // With no NavigationService assigned, nothing navigates, but the skip flag above is
            // still saved.
            NavigationService?.NavigateHome(CreateHomeInput(Input.AnalyticsParameters));
        }

        public async Task ConfirmSelected()
        {
            LogBiometricEnrollmentConfirmed();

            // The email is recorded before the password is stored; if storing fails and the user
            // cancels, HandleSavePasswordFailed resets it to null, so no email is left without a
            // stored password.
            _userService.UpdateEmail(Input.Email);

            // Awaited so that navigation home happens only after storing has succeeded or the user
            // has cancelled the retry prompt.
            await StorePassword();

            NavigationService?.NavigateHome(CreateHomeInput(Input.AnalyticsParameters));
        }

        private async Task StorePassword()
        {

            // A false result from SetPasswordAsync is the failure handled here; an exception
            // instead propagates out of ConfirmSelected before navigation.
            if(!await _biometricAuthenticationService.SetPasswordAsync(Input.Email, Input.Password))
            {
                await HandleSavePasswordFailed();
            }
        }


        /// <summary>
        /// StorePassword and this method call each other, so retries have no limit. For example,
        /// two failures followed by a success give three SetPasswordAsync calls and two dialogs. A
        /// true result from ShowMessage is treated as the Retry button.
        /// </summary>
        private async Task HandleSavePasswordFailed()
        {
            if (await DialogService.ShowMessage(_uiInfo.SavePasswordRetryAlertTitle, _uiInfo.SavePasswordRetryAlertMessage, Resx.AppResources.Retry, Resx.AppResources.Cancel))
            {
                await StorePassword();
            }
            else
            {
                _userService.UpdateEmail(null);
            }
        }

        private HomeViewModel.Input CreateHomeInput(Dictionary<string, string> analyticsParameters)
        {
            return new HomeViewModel.Input
            {
                AnalyticsParameters = analyticsParameters
            };
        }

        private void LogViewWillAppear()
        {
            _analyticsLogger.LogState(ScreenState);
        }

        private void LogBiometricEnrollmentConfirmed()
        {
            _analyticsLogger.LogAction(ConfirmActionName);
        }

        private void LogBiometricEnrollmentSkipped()
        {
            _analyticsLogger.LogAction(SkipActionName);
        }

        public interface IBiometricEnrollmentUiInfo
        {
            AuthenticationType AuthenticationType { get; }
            string TitleMessage { get; }
            string DescriptionMessage { get; }
            string ConfirmButtonText { get; }
            string SavePasswordRetryAlertTitle { get; }
            string SavePasswordRetryAlertMessage { get; }
        }

    }
}
