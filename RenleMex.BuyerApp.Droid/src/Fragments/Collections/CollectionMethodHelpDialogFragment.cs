/*
 * Shows a full-screen help dialog explaining the collection methods, with all texts taken from a
 * CollectionMethodHelpViewModel. The view model is obtained in OnCreate. OnCreateDialog then
 * inflates the layout, fills the texts and hooks the dismiss control to the view model's
 * DismissCommand. Between OnStart and OnStop the fragment registers itself as the view model's
 * navigation service, so DismissHelp is reachable only while the dialog is started.
 */
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.CoordinatorLayout;
using AndroidX.Fragment.App;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Collections;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using Dialog = Android.App.Dialog;
using DialogFragment = AndroidX.Fragment.App.DialogFragment;

namespace RenleMex.BuyerApp.Droid.Fragments.Collections
{
    public class CollectionMethodHelpDialogFragment : DialogFragment, CollectionMethodHelpViewModel.INavigationService
    {
        /// <summary>
        /// Holds the command hook created for the dismiss control in SetBindings.
        /// </summary>
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        private TextView _collectionSingleTransporterTitle;
        private TextView _collectionMultiTransporterTitle;
        private TextView _collectionDriverTitle;
        private TextView _collectionSingleTransporterText;
        private TextView _collectionMultiTransporterText;
        private TextView _collectionDriverText;
        private TextView _dismissButton;
        private CollectionMethodHelpViewModel _viewModel;

        public static CollectionMethodHelpDialogFragment NewInstance()
        {
            return new CollectionMethodHelpDialogFragment();
        }

        /// <summary>
        /// Implements the view model's navigation interface by closing this dialog.
        /// </summary>
        public void DismissHelp() => Dismiss();

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Fetched in OnCreate, which runs before OnCreateDialog reads the texts from it, with
            // the view model factory passed as the creation callback.
            _viewModel = ViewModelProviders.Of(this)
                                           .Get(DependencyLocator.Current.CreateCollectionMethodHelpViewModel);
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            LayoutInflater inflater = LayoutInflater.From(Activity);
            // Inflated with no parent because the AlertDialog supplies its own container through
            // SetView.
            View view = inflater.Inflate(Resource.Layout.dialog_collection_method_help, null);

            _collectionSingleTransporterTitle = view.FindViewById<TextView>(Resource.Id.collection_help_single_transporter_title);
            _collectionMultiTransporterTitle = view.FindViewById<TextView>(Resource.Id.collection_help_multi_transporter_title);
            _collectionDriverTitle = view.FindViewById<TextView>(Resource.Id.collection_help_driver_title);
            _collectionSingleTransporterText = view.FindViewById<TextView>(Resource.Id.collection_help_single_transporter_text);
            _collectionMultiTransporterText = view.FindViewById<TextView>(Resource.Id.collection_help_multi_transporter_text);
            _collectionDriverText = view.FindViewById<TextView>(Resource.Id.collection_help_driver_text);
            _dismissButton = view.FindViewById<TextView>(Resource.Id.dialog_details_dismiss);

            SetBindings();

            // The FullScreenDialog style sets the dialog's theme. The inflated view is its only
            // content, with no default title or buttons added here.
            AlertDialog result = new AlertDialog.Builder(Activity, Resource.Style.FullScreenDialog)
                                                  .SetView(view)
                                                  .Create();

            // Turning off Cancelable blocks closing by back press or outside touch, so the dismiss
            // control is the only way out.
            Cancelable = false;

            return result;
        }

        public override void OnStart()
        {
            base.OnStart();

            // Registered only while the fragment is started, so the view model can ask for a
            // dismiss only while the dialog is on screen.
            _viewModel.NavigationService = this;
        }

        public override void OnStop()
        {
            base.OnStop();

            // Cleared on stop so the view model holds no reference to a stopped fragment.
            _viewModel.NavigationService = null;
        }

        private void SetBindings()
        {
            _collectionSingleTransporterTitle.Text = _viewModel.CollectionHelpSingleTransporterTitle;
            _collectionMultiTransporterTitle.Text = _viewModel.CollectionHelpMultiTransporterTitle;
            _collectionDriverTitle.Text = _viewModel.CollectionHelpDriverTitle;
            _collectionSingleTransporterText.Text = _viewModel.CollectionHelpSingleTransporterText;
            _collectionMultiTransporterText.Text = _viewModel.CollectionHelpMultiTransporterText;
            _collectionDriverText.Text = _viewModel.CollectionHelpDriverText;
            _dismissButton.Text = _viewModel.DismissButtonTitle;

            // The dismiss control is a TextView, so the click-based hook is used rather than a
            // button command.
            _eventToCommandInfo.Add(_dismissButton.SetDetachableClickCommand(_viewModel.DismissCommand));
        }
    }
}
