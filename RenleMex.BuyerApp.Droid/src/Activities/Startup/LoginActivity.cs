/*
 * Signs a user in. The e-mail and password fields are bound two ways to the login view model,
 * which also drives the error text, its visibility, and the login button's title and enabled
 * state. Buttons are linked to view model commands, while the terms and privacy links open URLs
 * directly. The view model picks the outcome by calling back through INavigationService: home,
 * biometric enrollment with the entered credentials, the non-buyer notice, or a registration or
 * forgot-password URL. Screens that replace the login call Finish; the others leave it on the back
 * stack.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels;
using RenleMex.BuyerApp.Core.ViewModels.Startup;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using BindingConverters = RenleMex.BuyerApp.Droid.Helpers.BindingConverters;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Helpers;

namespace RenleMex.BuyerApp.Droid.Activities.Startup
{
    /// <summary>
    /// Sign-in with e-mail and password; a trade buyer goes home (or first to biometric
    /// enrollment), an account without trade access sees the non-buyer notice.
    /// </summary>
    [Activity(Label = "LoginActivity", Theme = "@style/AppTheme.NoActionBar", WindowSoftInputMode = SoftInput.AdjustResize, ScreenOrientation = ScreenOrientation.Portrait)]
    public class LoginActivity : BaseActivity, LoginViewModel.INavigationService
    {
        /// <summary>
        /// Click-to-command links from SetBindings, detached together in OnDestroy.
        /// </summary>
        private readonly List<EventToCommandInfo> _commands = new List<EventToCommandInfo>();

        private LoginViewModel _viewModel;

        private TextView _welcomeTextView;
        private EditText _emailEditText;
        private EditText _passwordEditText;
        private TextView _errorTextView;
        private Button _loginButton;
        private TextView _forgotPasswordButton;
        private TextView _registerButton;
        private TextView _footerTextView;
        private TextView _termsAndConditionsButton;
        private TextView _privacyPolicyButton;

        public static Intent NewIntent(Context context)
        {
            return new Intent(context, typeof(LoginActivity));
        }

        /// <summary>
        /// Views are looked up on first read and cached, so reading them before SetContentView
        /// would find nothing.
        /// </summary>
        public TextView WelcomeTextView => _welcomeTextView ?? (_welcomeTextView = FindViewById<TextView>(Resource.Id.login_welcome_text_view));
        public EditText EmailEditText => _emailEditText ?? (_emailEditText = FindViewById<EditText>(Resource.Id.login_email_edit_text));
        public EditText PasswordEditText => _passwordEditText ?? (_passwordEditText = FindViewById<EditText>(Resource.Id.login_password_edit_text));
        public TextView ErrorTextView => _errorTextView ?? (_errorTextView = FindViewById<TextView>(Resource.Id.login_error_text_view));
        public Button LoginButton => _loginButton ?? (_loginButton = FindViewById<Button>(Resource.Id.login_button));
        public TextView ForgotPasswordButton => _forgotPasswordButton ?? (_forgotPasswordButton = FindViewById<TextView>(Resource.Id.login_forgot_password_button));
        public TextView RegisterButton => _registerButton ?? (_registerButton = FindViewById<TextView>(Resource.Id.login_register_button));
        public TextView FooterTextView => _footerTextView ?? (_footerTextView = FindViewById<TextView>(Resource.Id.login_footer_text_view));
        public TextView TermsAndConditionsButton => _termsAndConditionsButton ?? (_termsAndConditionsButton = FindViewById<TextView>(Resource.Id.login_terms_and_conditions_button));
        public TextView PrivacyPolicyButton => _privacyPolicyButton ?? (_privacyPolicyButton = FindViewById<TextView>(Resource.Id.login_privacy_policy_button));

        #region LoginViewModel.INavigationService

        public void NavigateHome(HomeViewModel.Input input)
        {
            StartActivity(HomeActivity.NewIntent(this, input));
            Finish();
        }

        public void NavigateToNoTradeView()
        {
            // There is no Finish here, so backing out of the non-buyer notice returns to this
            // form.
            StartActivity(NonBuyerAccountActivity.NewIntent(this));
        }

        public void NavigateToBiometricEnrollment(string email, string password, Dictionary<string, string> analyticsParameters)
        {
            // The e-mail and password go into the enrollment input, which that activity's
            // NewIntent stores in the intent as serialized JSON.
            StartActivity(BiometricEnrollmentActivity.NewIntent(this, new BiometricEnrollmentViewModel.BiometricEnrollmentInput(email, password, analyticsParameters)));
            Finish();
        }

        public void NavigateToRegistration(string url)
        {
            // Opening the URL leaves this screen in place.
            BuyerApp.Current.OpenUrl(url);
        }

        public void NavigateToForgotPassword(string url)
        {
            BuyerApp.Current.OpenUrl(url);
        }

        #endregion

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // With AppRestarted set, nothing after the base call runs and _viewModel stays null,
            // so OnResume and OnDestroy return early on the same check.
            if (AppRestarted)
                return;

            _viewModel = ViewModelProviders.Of(this).Get(() => DependencyLocator.Current.CreateLoginViewModel());
            // The view model reaches this activity only through this reference, which OnDestroy
            // clears.
            _viewModel.NavigationService = this;

            SetContentView(Resource.Layout.activity_login);

            SetBindings();
        }

        protected override void OnResume()
        {
            base.OnResume();

            if (AppRestarted)
                return;

            _viewModel.ViewWillAppear();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (AppRestarted)
                return;

            _commands.DetachAll();
            // Clearing the link means later navigation requests from the view model no longer
            // reach this destroyed activity.
            _viewModel.NavigationService = null;
        }

        private void SetBindings()
        {
            // These texts are set once; only the values bound below follow later changes.
            WelcomeTextView.Text = _viewModel.WelcomeMessage;
            EmailEditText.Hint = _viewModel.EmailPlaceholder;
            PasswordEditText.Hint = _viewModel.PasswordPlaceholder;
            ForgotPasswordButton.Text = _viewModel.ForgotPasswordButtonTitle;
            RegisterButton.Text = _viewModel.RegisterButtonTitle;
            FooterTextView.Text = _viewModel.FooterMessage;
            TermsAndConditionsButton.Text = _viewModel.TermsAndConditions;
            PrivacyPolicyButton.Text = _viewModel.PrivacyPolicy;

            // The binding is two-way, so typing updates EmailAddress and a change in the view
            // model rewrites the field.
            Bindings.Add(this.SetBinding(() => _viewModel.EmailAddress, () => EmailEditText.Text, BindingMode.TwoWay));
            Bindings.Add(this.SetBinding(() => _viewModel.Password, () => PasswordEditText.Text, BindingMode.TwoWay));
            Bindings.Add(this.SetBinding(() => _viewModel.ErrorMessage, () => ErrorTextView.Text));
            // The error line is Gone whenever ErrorMessage is null or empty, and it shows as soon
            // as the message holds text.
            Bindings.Add(this.SetBinding(() => _viewModel.ErrorMessage, () => ErrorTextView.Visibility)
                .ConvertSourceToTarget(message => BindingConverters.VisibilityGoneConverter(!string.IsNullOrEmpty(message))));
            Bindings.Add(this.SetBinding(() => _viewModel.LoginButtonTitle, () => LoginButton.Text));
            Bindings.Add(this.SetBinding(() => _viewModel.LoginEnabled, () => LoginButton.Enabled));

            _commands.Add(LoginButton.SetDetachableClickCommand(_viewModel.LoginCommand));
            _commands.Add(ForgotPasswordButton.SetDetachableClickCommand(_viewModel.ForgotPasswordCommand));
            _commands.Add(RegisterButton.SetDetachableClickCommand(_viewModel.RegisterCommand));
            // Each link is read from the view model at click time, not when the command is built.
            _commands.Add(TermsAndConditionsButton.SetDetachableClickCommand(new RelayCommand(() => BuyerApp.Current.OpenUrl(_viewModel.TermsAndConditionsLink))));
            _commands.Add(PrivacyPolicyButton.SetDetachableClickCommand(new RelayCommand(() => BuyerApp.Current.OpenUrl(_viewModel.PrivacyPolicyLink))));
        }
    }
}
