/*
 * Shows the offer, after sign-in, to enroll in biometric sign-in. The activity reads a
 * JSON-serialized input from its intent into the view model, fills the texts once, and links the
 * confirm and skip buttons to view model commands. The view model answers through
 * INavigationService, and NavigateHome starts the home screen and closes this one. On first
 * creation the activity also starts generating a key pair in the background; a recreated activity
 * skips that step. OnDestroy detaches the command handlers and clears the navigation link.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels;
using RenleMex.BuyerApp.Core.ViewModels.Startup;
using RenleMex.BuyerApp.Droid.BiometricAuthentication;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;

namespace RenleMex.BuyerApp.Droid.Activities.Startup
{
    /// <summary>
    /// Offers, after sign-in, to keep the password for biometric sign-in; either answer goes home.
    /// </summary>
    [Activity(Label = "BiometricEnrollmentActivity", Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class BiometricEnrollmentActivity : BaseActivity, BiometricEnrollmentViewModel.INavigationService
    {
        /// <summary>
        /// Extra name that NewIntent uses to store the input and OnCreate uses to read it back, so
        /// both sides must use this same key.
        /// </summary>
        private const string InputKey = "BiometricEnrollmentInput";

        /// <summary>
        /// Click-to-command links made in SetBindings, kept here so OnDestroy can detach them all.
        /// </summary>
        private readonly List<EventToCommandInfo> _commands = new List<EventToCommandInfo>();

        private BiometricEnrollmentViewModel _viewModel;

        private TextView _titleTextView;
        private TextView _descriptionTextView;
        private TextView _disclaimerTextView;
        private Button _confirmButton;
        private TextView _skipButton;

        public static Intent NewIntent(Context context, BiometricEnrollmentViewModel.BiometricEnrollmentInput input)
        {
            var intent = new Intent(context, typeof(BiometricEnrollmentActivity));
            intent.PutAsSerializedJson(InputKey, input);

            return intent;
        }

        /// <summary>
        /// Each view property finds its view on first read and caches it in the field, so none may
        /// be read before SetContentView in OnCreate.
        /// </summary>
        public TextView TitleTextView => _titleTextView ?? (_titleTextView = FindViewById<TextView>(Resource.Id.biometric_enrollment_title_text_view));
        public TextView DescriptionTextView => _descriptionTextView ?? (_descriptionTextView = FindViewById<TextView>(Resource.Id.biometric_enrollment_description_text_view));
        public TextView DisclaimerTextView => _disclaimerTextView ?? (_disclaimerTextView = FindViewById<TextView>(Resource.Id.biometric_enrollment_disclaimer_text_view));
        public Button ConfirmButton => _confirmButton ?? (_confirmButton = FindViewById<Button>(Resource.Id.biometric_enrollment_confirm_button));
        public TextView SkipButton => _skipButton ?? (_skipButton = FindViewById<TextView>(Resource.Id.biometric_enrollment_skip_button));

        public void NavigateHome(HomeViewModel.Input input)
        {
            StartActivity(HomeActivity.NewIntent(this, input));
            // Finish removes this screen, so back from home does not return to the enrollment
            // offer.
            Finish();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // When AppRestarted is set the method stops here and _viewModel stays unassigned,
            // which is why OnResume and OnDestroy make the same check before touching it.
            if (AppRestarted)
                return;

            _viewModel = ViewModelProviders.Of(this).Get(() => DependencyLocator.Current.CreateBiometricEnrollmentViewModel());
            // Get may hand back a view model that already holds an Input, and then the intent is
            // not read again.
            if (_viewModel.Input == null)
                _viewModel.Input = Intent.GetFromSerializedJson<BiometricEnrollmentViewModel.BiometricEnrollmentInput>(InputKey);
            _viewModel.NavigationService = this;

            // A fresh key pair for the password this screen may store.
            if (savedInstanceState == null)
                BiometricAuthenticationService.Current.GenerateKeyPairInBackground();

            SetContentView(Resource.Layout.activity_biometric_enrollment);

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
            _viewModel.NavigationService = null;
        }

        private void SetBindings()
        {
            TitleTextView.Text = _viewModel.TitleMessage;
            DescriptionTextView.Text = _viewModel.DescriptionMessage;
            DisclaimerTextView.Text = _viewModel.DisclaimerMessage;
            // Bolding runs after the text is set, since it marks part of that text.
            DisclaimerTextView.BoldSubstring(_viewModel.DisclaimerBoldMessage);
            ConfirmButton.Text = _viewModel.ConfirmButtonText;
            // The confirm button is usable only when the view model reports an authentication type
            // other than None.
            ConfirmButton.Enabled = _viewModel.CurrentAuthenticationType != BiometricEnrollmentViewModel.AuthenticationType.None;
            SkipButton.Text = _viewModel.SkipButtonText;

            _commands.Add(ConfirmButton.SetDetachableClickCommand(_viewModel.ConfirmCommand));
            _commands.Add(SkipButton.SetDetachableClickCommand(_viewModel.SkipCommand));
        }
    }
}
