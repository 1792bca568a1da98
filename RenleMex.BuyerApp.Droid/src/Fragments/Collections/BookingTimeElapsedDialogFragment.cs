/*
 * Shows a full-screen dialog that cannot be cancelled, saying the booking time has elapsed, with
 * one button wired to the view model's RebookCommand. The view model comes from ViewModelProviders
 * for this fragment. It can call back into the fragment only between OnStart and OnStop, through
 * the navigation service. When it asks to rebook, the dialog dismisses itself and tells the
 * hosting Context through IListener, if the Context implements it. The button's command hookup is
 * detached on dismissal.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Collections;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;
using DialogFragment = AndroidX.Fragment.App.DialogFragment;

namespace RenleMex.BuyerApp.Droid.Fragments.Collections
{
    public class BookingTimeElapsedDialogFragment : DialogFragment, BookingTimeElapsedViewModel.INavigationService
    {
        #region Variables

        private BookingTimeElapsedViewModel _viewModel;
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();
        private TextView _timeElapsedMessageTextView;
        private Button _rebookButton;

        #endregion

        #region Properties

        /// <summary>
        /// This is null when the hosting Context does not implement IListener, and the rebook
        /// notification is then skipped.
        /// </summary>
        private IListener Listener => Context as IListener;

        #endregion

        #region Fragment lifecycle

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _viewModel = ViewModelProviders.Of(this).Get(() => DependencyLocator.Current.CreateBookingTimeElapsedViewModel());
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            // The layout is inflated with a null root because AlertDialog.Builder.SetView attaches
            // it to the dialog.
            var view = LayoutInflater.From(Activity).Inflate(Resource.Layout.include_booking_time_has_elapsed, root: null);
            _timeElapsedMessageTextView = view.FindViewById<TextView>(Resource.Id.booking_time_elapsed_text);
            _rebookButton = view.FindViewById<Button>(Resource.Id.booking_time_elapsed_button);

            var builder = new AlertDialog.Builder(this.Activity, Resource.Style.FullScreenDialogStyle);
            builder.SetView(view);
            var dialog = builder.Create();
            // With Cancelable false, back presses and outside taps do not dismiss the dialog.
            Cancelable = false;

            SetBindings();

            return dialog;
        }

        public override void OnDismiss(IDialogInterface dialog)
        {
            base.OnDismiss(dialog);
            // Detaches the rebook button's command so the view model's command no longer fires
            // from the discarded view.
            _eventToCommandInfo.DetachAll();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Reached through the navigation service: it closes this dialog first, then asks the host
        /// to reopen the timeslot picker.
        /// </summary>
        public void DismissAndOpenTimeslotPicker()
        {
            Dismiss();
            Listener?.OnRebookPressed();
        }

        public override void OnStart()
        {
            base.OnStart();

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
            // The texts are copied from the view model once, when the dialog is created.
            _timeElapsedMessageTextView.Text = _viewModel.TimeElapsedMessage;
            _rebookButton.Text = _viewModel.RebookButtonTitle;

            _eventToCommandInfo.Add(_rebookButton.SetDetachableCommand(_viewModel.RebookCommand));
        }

        #endregion

        #region Inner classes

        /// <summary>
        /// Implemented by the hosting Context to learn that the user chose to rebook after the time
        /// ran out.
        /// </summary>
        public interface IListener
        {
            void OnRebookPressed();
        }

        #endregion
    }
}
