/*
 * Shows a confirmation dialog for leaving the booking flow. NewInstance stores the caller's Input
 * as JSON in the fragment arguments, and OnCreate reads it back to build the view model.
 * OnCreateDialog then sets the texts, wires cancel and back buttons to the view model's commands,
 * and builds a full-screen dialog that cannot be cancelled before calling ViewDidLoad. When the
 * view model navigates to collections, the dialog dismisses and finishes the hosting activity.
 */
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using Autofac;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Collections;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;
using DialogFragment = AndroidX.Fragment.App.DialogFragment;

namespace RenleMex.BuyerApp.Droid.Fragments.Collections
{
    public class CancelBookingFlowDialogFragment : DialogFragment, CancelBookingFlowViewModel.INavigationService
    {
        #region Variables

        /// <summary>
        /// The same key is used to write the Input in NewInstance and to read it in OnCreate.
        /// </summary>
        private const string ArgumentsInputKey = "ArgumentsInputKey";

        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();
        private TextView _cancelBookingFlowText;
        private Button _cancelButton;
        private Button _backButton;
        private CancelBookingFlowViewModel _viewModel;

        #endregion

        #region Constructor

        public static CancelBookingFlowDialogFragment NewInstance(CancelBookingFlowViewModel.Input input)
        {
            var fragment = new CancelBookingFlowDialogFragment();
            var arguments = new Bundle();
            // Keeping the input in Arguments lets Android restore it when it recreates the
            // fragment, so OnCreate can always rebuild the view model from it.
            arguments.PutAsSerializedJson(ArgumentsInputKey, input);
            fragment.Arguments = arguments;

            return fragment;
        }

        #endregion

        #region CancelBookingFlowViewModel.INavigationService methods

        public void NavigateToCollections()
        {
            Dismiss();
            // Finishing the hosting activity closes the whole screen that showed this dialog, not
            // only the dialog.
            Activity.Finish();
        }

        #endregion

        #region Fragment lifecycle

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var input = Arguments.GetFromSerializedJson<CancelBookingFlowViewModel.Input>(ArgumentsInputKey);
            // The factory lambda captures the input just read from Arguments, so the view model is
            // built from the caller's data.
            _viewModel = ViewModelProviders.Of(this).Get(() => DependencyLocator.Current.CreateCancelBookingFlowViewModel(input));
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var view = LayoutInflater.From(Activity).Inflate(Resource.Layout.fragment_cancel_bookings, root: null);

            _cancelBookingFlowText = view.FindViewById<TextView>(Resource.Id.cancel_booking_flow_text);
            _cancelButton = view.FindViewById<Button>(Resource.Id.cancel_booking_flow_cancel_button);
            _backButton = view.FindViewById<Button>(Resource.Id.back_button);

            // Bindings are set before the dialog is built because they only need the inflated
            // views.
            SetBindings();

            var builder = new AlertDialog.Builder(Activity, Resource.Style.FullScreenDialogStyle);
            builder.SetView(view);
            var dialog = builder.Create();
            // With Cancelable false, the dialog is closed only through the view model's commands,
            // not by back presses or outside taps.
            Cancelable = false;

            // ViewDidLoad is called on each OnCreateDialog, after the texts and commands are in
            // place.
            _viewModel.ViewDidLoad();

            return dialog;
        }

        public override void OnStart()
        {
            base.OnStart();

            // NavigateToCollections can be reached only while the dialog is started, because
            // OnStop clears this reference.
            _viewModel.NavigationService = this;
        }

        public override void OnStop()
        {
            base.OnStop();

            _viewModel.NavigationService = null;
        }

        #endregion

        #region Private methods

        private void SetBindings()
        {
            _cancelBookingFlowText.Text = _viewModel.CancelBookingFlowMessage;
            _cancelButton.Text = _viewModel.CancelButtonTitle;
            _backButton.Text = _viewModel.BackButtonTitle;

            // The cancel button runs CancelBookingCommand and the back button runs DismissCommand,
            // and each hookup is kept in _eventToCommandInfo.
            _eventToCommandInfo.Add(_cancelButton.SetDetachableClickCommand(_viewModel.CancelBookingCommand));
            _eventToCommandInfo.Add(_backButton.SetDetachableClickCommand(_viewModel.DismissCommand));
        }

        #endregion
    }
}
