/*
 * Shows a dialog that cannot be cancelled by touching outside it, where the user names a saved
 * search and opts into stock alerts, with all state and actions held in a SaveSearchViewModel.
 * NewInstance stores the input as JSON in the fragment arguments. OnCreate gets the view model and
 * copies that input into it only when it has none. OnCreateDialog inflates the layout, finds the
 * views and binds them to the view model. OnStart and OnStop attach and detach the fragment as the
 * view model's navigation service, and a deep-link event from HomeActivity dismisses the dialog
 * while it is subscribed between OnCreate and OnDestroy.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.ViewModels.Search;
using RenleMex.BuyerApp.Droid.Activities;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using static RenleMex.BuyerApp.Droid.Helpers.BindingConverters;
using RenleMex.BuyerApp.Droid.Views;
using GalaSoft.MvvmLight.Helpers;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;
using DialogFragment = AndroidX.Fragment.App.DialogFragment;

namespace RenleMex.BuyerApp.Droid.Fragments.Search
{
    public class SaveSearchDialogFragment : DialogFragment, SaveSearchViewModel.INavigationService
    {
        /// <summary>
        /// Used both as the argument bundle key and as the fragment result request key, so a
        /// listener registered under this key is notified when the dialog reports its status.
        /// </summary>
        private const string ViewInputKey = "SaveSearchDialogFragment";

        /// <summary>
        /// Keeps a reference to each binding made in SetBindings, so they stay alive as long as the
        /// fragment does.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();
        private SaveSearchViewModel _viewModel;

        //Binding Properties
        private TextView _savedSearchNameTitleTextView;
        private EditText _savedSearchNameEditText;
        private RelativeLayout _receiveStockAlertsLayout;
        private CheckBox _receiveStockAlertsCheckbox;
        private TextView _receiveStockAlertsInfo;
        private Button _saveButton;
        private Button _cancelButton;
        private ErrorStateRelativeLayout _inputLayout;
        private ProgressBar _loadingIndicator;
        private TextView _errorTextView;

        public static SaveSearchDialogFragment NewInstance(SaveSearchViewModel.SaveSearchInput input)
        {
            var fragment = new SaveSearchDialogFragment();
            var bundle = new Bundle();
            bundle.PutAsSerializedJson(ViewInputKey, input);
            fragment.Arguments = bundle;
            return fragment;
        }

        /// <summary>
        /// Called by the view model through SaveSearchViewModel.INavigationService. After
        /// dismissing, it posts an empty result under ViewInputKey on the activity's fragment
        /// manager, because the dialog itself carries no data back.
        /// </summary>
        public void DismissScreenWithSaveSearchStatus()
        {
            Dismiss();
            Activity.SupportFragmentManager.SetFragmentResult(ViewInputKey, Bundle.Empty);
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The provider scopes the view model to this fragment, so the DependencyLocator
            // factory runs only when no view model exists yet for it.
            _viewModel = ViewModelProviders.Of(this).Get(DependencyLocator.Current.CreateSaveSearchViewModel);

            // A view model kept across recreation already has its input, so the arguments are read
            // only on first creation.
            if (_viewModel.Input == null)
            {
                _viewModel.Input = Arguments.GetFromSerializedJson<SaveSearchViewModel.SaveSearchInput>(ViewInputKey);
            }

            // Any deep link opened in HomeActivity closes this dialog. The handler is removed in
            // OnDestroy so the activity stops referencing the fragment.
            if (Activity is HomeActivity homeActivity)
                homeActivity.OpenedThroughDeepLink += DismissDialogFragment;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            // Inflate view
            var dialogView = LayoutInflater.From(Activity).Inflate(Resource.Layout.save_search_dialog, null);

            _savedSearchNameTitleTextView = dialogView.FindViewById<TextView>(Resource.Id.savedSearchNameTitleTextView);
            _savedSearchNameEditText = dialogView.FindViewById<EditText>(Resource.Id.savedSearchNameEditText);
            _receiveStockAlertsLayout = dialogView.FindViewById<RelativeLayout>(Resource.Id.receiveStockAlertsLayout);
            _receiveStockAlertsCheckbox = dialogView.FindViewById<CheckBox>(Resource.Id.receiveStockAlertsCheckbox);
            _receiveStockAlertsInfo = dialogView.FindViewById<TextView>(Resource.Id.receiveStockAlertsInfo);
            _saveButton = dialogView.FindViewById<Button>(Resource.Id.saveButton);
            _cancelButton = dialogView.FindViewById<Button>(Resource.Id.cancelButton);
            _inputLayout = dialogView.FindViewById<ErrorStateRelativeLayout>(Resource.Id.inputLayout);
            _loadingIndicator = dialogView.FindViewById<ProgressBar>(Resource.Id.loadingIndicator);
            _errorTextView = dialogView.FindViewById<TextView>(Resource.Id.errorTextView);

            SetBindings();

            // Together with SoftInput.StateVisible below, this opens the keyboard on the name
            // field.
            _savedSearchNameEditText.RequestFocus();

            var alertDialog = new AlertDialog.Builder(Activity, Resource.Style.OBROVIOAlertDialogTheme)
                    .SetView(dialogView)
                    .SetTitle(_viewModel.SaveSearchTitle)
                    .Create();

            // Set dialog fragment to push up the keyboard, to the top of the view. Needed as the dialog fragment
            // is centred, so if you don't set this the keyboard can cover certain text fields
            alertDialog.Window.SetSoftInputMode(SoftInput.AdjustResize | SoftInput.StateVisible);

            // Dialog must NOT cancellable through touching outside the dialog view
            Cancelable = false;

            return alertDialog;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            if (Activity is HomeActivity homeActivity)
                homeActivity.OpenedThroughDeepLink -= DismissDialogFragment;
        }

        public override void OnStart()
        {
            base.OnStart();
            // The view model can only navigate while the fragment is started. OnStop clears this,
            // so requests made while stopped have no target.
            _viewModel.NavigationService = this;
        }

        public override void OnStop()
        {
            base.OnStop();
            _viewModel.NavigationService = null;
        }

        private void SetBindings()
        {
            //Title bindings
            _bindings.Add(this.SetBinding(() => _viewModel.SavedSearchNameTitle, () => _savedSearchNameTitleTextView.Text));
            _bindings.Add(this.SetBinding(() => _viewModel.SaveSearchButtonTitle, () => _saveButton.Text));
            _bindings.Add(this.SetBinding(() => _viewModel.CancelButtonTitle, () => _cancelButton.Text));

            // TwoWay mode sends typing into SavedSearchName and also pushes view-model changes
            // back into the field.
            _bindings.Add(this.SetBinding(() => _savedSearchNameEditText.Text, () => _viewModel.SavedSearchName, BindingMode.TwoWay));
            // Negating SaveInProgress disables the save button while a save runs, so the command
            // cannot start twice.
            _bindings.Add(this.SetBinding(() => _viewModel.SaveInProgress, () => _saveButton.Enabled)
                              .ConvertSourceToTarget(Core.Helpers.BindingConverters.BooleanNegationConverter));

            // Error state bindings
            _bindings.Add(this.SetBinding(() => _viewModel.HasError, () => _errorTextView.Visibility)
                .ConvertSourceToTarget(VisibilityGoneConverter));
            // This uses the Invisible converter rather than the Gone one used for the error text,
            // so the indicator's space in the layout is kept.
            _bindings.Add(this.SetBinding(() => _viewModel.SaveInProgress, () => _loadingIndicator.Visibility)
                .ConvertSourceToTarget(VisibilityInvisibleConverter));
            _bindings.Add(this.SetBinding(() => _viewModel.HasError, () => _inputLayout.HasError));
            _bindings.Add(this.SetBinding(() => _viewModel.ErrorText, () => _errorTextView.Text));

            //Stock Alerts bindings
            _bindings.Add(this.SetBinding(() => _receiveStockAlertsCheckbox.Checked, () => _viewModel.ReceiveStockAlerts));
            _bindings.Add(this.SetBinding(() => _viewModel.StockAlertsMessage, () => _receiveStockAlertsCheckbox.Text));
            _bindings.Add(this.SetBinding(() => _viewModel.StockAlertsDetails, () => _receiveStockAlertsInfo.Text));

            // Button taps invoke the view model's commands directly, and the fragment only reacts
            // through the navigation service.
            _saveButton.SetCommand(_viewModel.SaveSearchCommand);
            _cancelButton.SetCommand(_viewModel.CancelCommand);
        }

        /// <summary>
        /// Handler for HomeActivity.OpenedThroughDeepLink; it ignores the sender and the event
        /// arguments.
        /// </summary>
        private void DismissDialogFragment(object sender, System.EventArgs e)
        {
            Dismiss();
        }
    }
}
