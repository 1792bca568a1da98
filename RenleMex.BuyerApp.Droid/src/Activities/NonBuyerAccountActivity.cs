/*
 * Shows a dialog-styled screen telling the user the account is not a buyer account, with a message
 * link and one dismiss button. OnCreate gets the view model, registers this activity as its
 * navigation service, inflates the layout and pushes the view model's texts and command onto the
 * views. The dismiss button and the back key both run the view model's DismissCommand. Dismiss
 * then finishes with a result intent carrying the cancel code, which the caller checks with
 * IsCanceledIntent.
 */
using Android.App;
using Android.Content.PM;
using Android.Content;
using Android.OS;
using Android.Widget;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.ViewModels.LiveSale;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using GalaSoft.MvvmLight.Helpers;

namespace RenleMex.BuyerApp.Droid.Activities
{
    [Activity(Label = "NonBuyerAccountActivity", Theme = "@style/DialogActivity", ScreenOrientation = ScreenOrientation.Behind)]
    public class NonBuyerAccountActivity : 
        BaseActivity, 
        NonBuyerAccountViewModel.INavigationService
    {
        private const string ResultCodeKey = "ResultCode";
        private const int CancelResultCode = 51;

        private NonBuyerAccountViewModel _viewModel;
        private TextView _nonBuyerAccountMessage;
        private TextView _dismissButtonText;

        public static Intent NewIntent(Context context)
        {
            return new Intent(context, typeof(NonBuyerAccountActivity));
        }

        /// <summary>
        /// Returns false for a null intent, or for one without the extra, because a missing extra
        /// reads as 0 and 0 does not equal CancelResultCode.
        /// </summary>
        public static bool IsCanceledIntent(Intent intent)
        {
            if (intent == null)
                return false;

            return intent.GetIntExtra(ResultCodeKey, 0) == CancelResultCode;
        }

        /// <summary>
        /// Each view is looked up on first access and cached in its field, so FindViewById runs at
        /// most once per view.
        /// </summary>
        public TextView NonBuyerAccountMessage => _nonBuyerAccountMessage ?? (_nonBuyerAccountMessage = FindViewById<TextView>(Resource.Id.non_buyer_account_message_text_view));
        public TextView DismissButton => _dismissButtonText ?? (_dismissButtonText = FindViewById<TextView>(Resource.Id.dismiss_button_text_view));

        public void Dismiss()
        {
            FinishWithResultCode(CancelResultCode);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // When AppRestarted is set, setup stops here and no view model, layout or back handler
            // is created.
            if (AppRestarted)
                return;

            _viewModel = ViewModelProviders.Of(this).Get(() => DependencyLocator.Current.CreateNonBuyerAccountViewModel());
            _viewModel.NavigationService = this;

            SetContentView(Resource.Layout.activity_non_buyer_account);

            SetBindings();

            // The back key goes through the same DismissCommand as the button, so both exits are
            // handled by the view model.
            OnBackPressedDispatcher.AddCallback(new BackPressedCallback(true, () => _viewModel.DismissCommand.Execute(null)));
        }

        private void FinishWithResultCode(int resultCode)
        {
            var returnIntent = new Intent();
            returnIntent.PutExtra(ResultCodeKey, resultCode);

            // The result is always Result.Ok; callers can tell outcomes apart only by the
            // ResultCode extra.
            SetResult(Result.Ok, returnIntent);

            Finish();
        }

        private void SetBindings()
        {
            // Texts are assigned once rather than bound, so later view model changes do not reach
            // these views; AddLink receives the placeholder and the link target from the view
            // model.
            NonBuyerAccountMessage.Text = _viewModel.NonBuyerAccountMessage;
            NonBuyerAccountMessage.AddLink(_viewModel.LiveOnlineInfoLinkPlaceholder, _viewModel.LiveOnlineInfoLink);

            DismissButton.Text = _viewModel.DismissButtonText;
            DismissButton.SetCommand(nameof(DismissButton.Click), _viewModel.DismissCommand);

            // Tapping outside the dialog does not close it, so leaving goes through the button or
            // the back key, which set the result code.
            SetFinishOnTouchOutside(false);
        }
    }
}
