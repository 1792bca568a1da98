/*
 * Shows terms and conditions in a dialog-styled screen with a title, a message, a button to view
 * the full terms, and accept and cancel buttons. OnCreate gets the view model, fills its Input
 * from the intent when it has none, registers as its navigation service and binds texts and
 * commands. Accepting ends with AcceptResultCode, while Dismiss, reached through cancel and the
 * back key, ends with CancelResultCode. Callers read the result with IsAcceptedIntent or
 * IsCanceledIntent, and OnDestroy detaches the navigation service.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.ViewModels.LiveSale;
using RenleMex.BuyerApp.Core.Views.Navigation;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using GalaSoft.MvvmLight.Helpers;

namespace RenleMex.BuyerApp.Droid.Activities
{
    [Activity(Label = "TermsAndConditionsActivity", Theme = "@style/DialogActivity", ScreenOrientation = ScreenOrientation.Behind)]
    public class TermsAndConditionsActivity : 
        BaseActivity,
        TermsAndConditionsViewModel.INavigationService
    {
        private const string InputKey = "TermsAndConditionsInput";
        private const string ResultCodeKey = "ResultCode";
        private const int AcceptResultCode = 47;
        private const int CancelResultCode = 51;
        
        private TermsAndConditionsViewModel _viewModel;

        private TextView _termsAndConditionsTitle;
        private TextView _termsAndConditionsMessage;
        private TextView _termsAndConditionsNavigationButton;
        private Button _termsAndConditionsAcceptButton;
        private TextView _termsAndConditionsCancelButton;

        public static Intent NewIntent(Context context, TermsAndConditionsViewInput termsAndConditionsViewInput)
        {
            var intent = new Intent(context, typeof(TermsAndConditionsActivity));
            intent.PutAsSerializedJson(InputKey, termsAndConditionsViewInput);

            return intent;
        }

        /// <summary>
        /// A null intent or a missing extra reads as 0, which matches neither result code, so this
        /// check and IsAcceptedIntent both return false.
        /// </summary>
        public static bool IsCanceledIntent(Intent intent)
        {
            if (intent == null)
                return false;

            return intent.GetIntExtra(ResultCodeKey, 0) == CancelResultCode;
        }

        public static bool IsAcceptedIntent(Intent intent)
        {
            if (intent == null)
                return false;

            return intent.GetIntExtra(ResultCodeKey, 0) == AcceptResultCode;
        }

        /// <summary>
        /// Each view is looked up on first access and cached in its field.
        /// </summary>
        public TextView TermsAndConditionsTitle => _termsAndConditionsTitle ?? (_termsAndConditionsTitle = FindViewById<TextView>(Resource.Id.terms_and_conditions_title));
        public TextView TermsAndConditionsMessage => _termsAndConditionsMessage ?? (_termsAndConditionsMessage = FindViewById<TextView>(Resource.Id.terms_and_conditions_message));
        public TextView TermsAndConditionsNavigationButton => _termsAndConditionsNavigationButton ?? (_termsAndConditionsNavigationButton = FindViewById<TextView>(Resource.Id.terms_and_conditions_navigation_button));
        public Button TermsAndConditionsAcceptButton => _termsAndConditionsAcceptButton ?? (_termsAndConditionsAcceptButton = FindViewById<Button>(Resource.Id.terms_and_conditions_accept_button));
        public TextView TermsAndConditionsCancelButton => _termsAndConditionsCancelButton ?? (_termsAndConditionsCancelButton = FindViewById<TextView>(Resource.Id.terms_and_conditions_cancel_button));

        #region TermsAndConditionsViewModel.INavigationService

        public void Dismiss()
        {
            FinishWithResultCode(CancelResultCode);
        }

        public void NavigateToTermsAndConditionsWebPage(string url)
        {
            // The URL is opened through BuyerApp.Current, and this activity stays open.
            BuyerApp.Current.OpenUrl(url);
        }

        public void OnTermsAndConditionsSuccessfullyAccepted()
        {
            FinishWithResultCode(AcceptResultCode);
        }

        #endregion

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (AppRestarted)
                return;

            _viewModel = ViewModelProviders.Of(this).Get(() => DependencyLocator.Current.CreateTermsAndConditionsViewModel());

            // Input is read from the intent only when the view model does not already hold one, so
            // an input it already has is kept.
            if (_viewModel.Input == null)
                _viewModel.Input = Intent.GetFromSerializedJson<TermsAndConditionsViewInput>(InputKey);

            _viewModel.NavigationService = this;

            SetContentView(Resource.Layout.activity_terms_and_conditions);

            SetBindings();

            OnBackPressedDispatcher.AddCallback(new BackPressedCallback(true, () => _viewModel.CancelCommand.Execute(null)));
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // After a restart OnCreate returned early and _viewModel was never assigned, so this
            // guard skips the detach.
            if (AppRestarted)
                return;

            _viewModel.NavigationService = null;
        }

        private void FinishWithResultCode(int resultCode)
        {
            var returnIntent = new Intent();
            returnIntent.PutExtra(ResultCodeKey, resultCode);

            // Both outcomes use Result.Ok; only the ResultCode extra tells accept from cancel.
            SetResult(Result.Ok, returnIntent);

            Finish();
        }

        private void SetBindings()
        {
            // Each binding copies a view model text into a view's Text and is added to the base
            // class's Bindings collection.
            Bindings.Add(this.SetBinding(() => _viewModel.Title, () => TermsAndConditionsTitle.Text));
            Bindings.Add(this.SetBinding(() => _viewModel.Message, () => TermsAndConditionsMessage.Text));
            Bindings.Add(this.SetBinding(() => _viewModel.ViewTermsAndConditionsButtonText, () => TermsAndConditionsNavigationButton.Text));
            Bindings.Add(this.SetBinding(() => _viewModel.AcceptTermsButtonText, () => TermsAndConditionsAcceptButton.Text));
            Bindings.Add(this.SetBinding(() => _viewModel.CancelButtonText, () => TermsAndConditionsCancelButton.Text));

            TermsAndConditionsCancelButton.SetCommand(nameof(TermsAndConditionsCancelButton.Click), _viewModel.CancelCommand);
            TermsAndConditionsNavigationButton.SetCommand(nameof(TermsAndConditionsNavigationButton.Click), _viewModel.ViewTermsCommand);
            // The accept button is a Button, and its command is set without naming an event,
            // unlike the TextView buttons above.
            TermsAndConditionsAcceptButton.SetCommand(_viewModel.AcceptTermsCommand);

            // Tapping outside the dialog does not close it, so the screen ends only through paths
            // that set a result code.
            SetFinishOnTouchOutside(false);
        }
    }
}
