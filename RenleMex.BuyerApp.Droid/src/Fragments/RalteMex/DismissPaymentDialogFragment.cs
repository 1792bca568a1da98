/*
 * Shows a dialog that asks the user to confirm leaving a payment screen. Its message, button
 * titles and commands come from a PaymentDismissConfirmationViewModel built for the location the
 * payment was opened from. The view model calls back through the INavigationService methods only
 * between OnStart and OnStop, either to close the dialog alone or to close it and finish the
 * hosting activity.
 */
namespace RenleMex.BuyerApp.Droid.Fragments.RalteMex
{
    using System.Collections.Generic;
    using Android.OS;
    using Android.Views;
    using AndroidX.Fragment.App;
    using Core.Helpers;
    using Core.ViewModels.RalteMex;
    using Droid.Extensions;
    using Droid.Helpers;
    using Button = Android.Widget.Button;
    using TextView = Android.Widget.TextView;

    public class DismissPaymentDialogFragment : DialogFragment,
        PaymentDismissConfirmationViewModel.INavigationService
    {
        /// <summary>
        /// NewInstance writes the opening location under this argument key and OnCreate reads it
        /// back, so both must use this same constant.
        /// </summary>
        private const string PaymentLocationKey = "PaymentLocationOpened";
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();
        private TextView _dismissPaymentMessage;
        private Button _dismissPaymentButton;
        private Button _cancelButton;
        private PaymentDismissConfirmationViewModel _viewModel;

        public static DismissPaymentDialogFragment NewInstance(PaymentViewModel.PaymentOpenedLocation paymentOpenedLocation)
        {
            var bundle = new Bundle();
            // The enum is stored by its int value, and OnCreate casts that value back to the enum.
            bundle.PutInt(PaymentLocationKey, (int)paymentOpenedLocation);
            return new DismissPaymentDialogFragment
            {
                Arguments = bundle
            };
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var paymentLocation = (PaymentViewModel.PaymentOpenedLocation)Arguments.GetInt(PaymentLocationKey);
            // The factory lambda builds the view model for the location that was read back from
            // the arguments.
            _viewModel = ViewModelProviders.Of(this).Get(() => Core.DependencyLocator.Current.CreatePaymentDismissConfirmationViewModel(paymentLocation));
        }

        public override Android.App.Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var layoutDismissWarningDialog = LayoutInflater.From(Activity).Inflate(Resource.Layout.dialog_dismiss_payment_screen, null);
            _dismissPaymentMessage = layoutDismissWarningDialog.FindViewById<TextView>(Resource.Id.textViewDismissPaymentMessage);
            _dismissPaymentButton = layoutDismissWarningDialog.FindViewById<Button>(Resource.Id.buttonKeepPayment);
            _cancelButton = layoutDismissWarningDialog.FindViewById<Button>(Resource.Id.buttonCancelPayment);

            // SetBindings reads _viewModel, which is already set because a DialogFragment runs
            // OnCreate before OnCreateDialog.
            SetBindings();

            var builder =
                new AndroidX.AppCompat.App.AlertDialog.Builder(Activity, Resource.Style.DialogTheme)
                    .SetView(layoutDismissWarningDialog);

            var dialog = builder.Create();
            // With Cancelable set to false, neither the back key nor a touch outside closes the
            // dialog, so the user can only leave through its two buttons.
            Cancelable = false;
            return dialog;
        }

        public override void OnStart()
        {
            base.OnStart();
            // The view model can navigate only while the dialog is started, and OnStop clears this
            // reference again.
            _viewModel.NavigationService = this;
        }

        public override void OnStop()
        {
            base.OnStop();
            _viewModel.NavigationService = null;
        }

        public void CancelConfirmation()
        {
            Dismiss();
        }

        public void DismissPaymentPage()
        {
            Dismiss();
            // Besides the dialog, this also finishes the activity that hosts it, so the user
            // leaves the payment flow entirely.
            Activity.Finish();
        }

        private void SetBindings()
        {
            _dismissPaymentMessage.Text = _viewModel.PaymentDismissMessage;
            _dismissPaymentButton.Text = _viewModel.BackButtonTitle;
            _cancelButton.Text = _viewModel.CancelButtonTitle;
            // The button titled with BackButtonTitle runs BackToPurchasesCommand, and the button
            // titled with CancelButtonTitle runs CancelCommand.
            _eventToCommandInfo.Add(_dismissPaymentButton.SetDetachableClickCommand(_viewModel.BackToPurchasesCommand));
            _eventToCommandInfo.Add(_cancelButton.SetDetachableClickCommand(_viewModel.CancelCommand));
        }
    }
}
