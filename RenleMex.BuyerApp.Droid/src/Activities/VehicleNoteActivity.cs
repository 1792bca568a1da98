/*
 * Edits a vehicle note. The input arrives as serialized JSON in the intent, and the note field is
 * bound two ways to CurrentNote and capped at the view model's MaximumLength. The save and cancel
 * buttons run view model commands, and back runs CancelCommand too. The view model leaves either
 * by calling Dismiss or, when it wants confirmation, by calling PromptForCancelConfirmation, which
 * shows a two-button message and finishes only on a true answer.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels;
using RenleMex.BuyerApp.Core.Views.Navigation;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using GalaSoft.MvvmLight.Helpers;

namespace RenleMex.BuyerApp.Droid.Activities
{
    /// <summary>
    /// Edits the buyer's note on a vehicle; leaving with unsaved changes asks first.
    /// </summary>
    [Activity(Label = "VehicleNoteActivity", Theme = "@style/AppTheme.NoActionBar", WindowSoftInputMode = SoftInput.AdjustResize, ScreenOrientation = ScreenOrientation.Portrait)]
    public class VehicleNoteActivity : BaseActivity, VehicleNoteViewModel.INavigationService
    {
        /// <summary>
        /// Extra name that NavigateToVehicleNoteActivity writes and OnCreate reads.
        /// </summary>
        private const string InputKey = "VehicleNoteViewInput";

        private readonly List<EventToCommandInfo> _commands = new List<EventToCommandInfo>();

        private VehicleNoteViewModel _viewModel;

        private TextView _titleTextView;
        private TextView _descriptionTextView;
        private EditText _noteEditText;
        private Button _saveButton;
        private TextView _cancelButton;

        /// <summary>
        /// Builds the intent and starts the screen in one call, so callers never handle the intent,
        /// and no result comes back.
        /// </summary>
        public static void NavigateToVehicleNoteActivity(Activity activity, VehicleNoteViewInput input)
        {
            var intent = new Intent(activity, typeof(VehicleNoteActivity));
            intent.PutAsSerializedJson(InputKey, input);
            activity.StartActivity(intent);
        }

        public TextView TitleTextView => _titleTextView ?? (_titleTextView = FindViewById<TextView>(Resource.Id.vehicle_note_title_text_view));
        public TextView DescriptionTextView => _descriptionTextView ?? (_descriptionTextView = FindViewById<TextView>(Resource.Id.vehicle_note_description_text_view));
        public EditText NoteEditText => _noteEditText ?? (_noteEditText = FindViewById<EditText>(Resource.Id.vehicle_note_edit_text));
        public Button SaveButton => _saveButton ?? (_saveButton = FindViewById<Button>(Resource.Id.vehicle_note_save_button));
        public TextView CancelButton => _cancelButton ?? (_cancelButton = FindViewById<TextView>(Resource.Id.vehicle_note_cancel_button));

        #region VehicleNoteViewModel.INavigationService

        public void Dismiss()
        {
            Finish();
        }

        /// <summary>
        /// The method returns void, so the caller does not wait for the answer; a false answer from
        /// ShowMessage leaves the screen open with the edits in place.
        /// </summary>
        public async void PromptForCancelConfirmation(string title, string message, string exitButtonTitle, string keepEditingButtonTitle)
        {
            if (await DialogService.Current.ShowMessage(title, message, exitButtonTitle, keepEditingButtonTitle))
                Finish();
        }

        #endregion

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (AppRestarted)
                return;

            _viewModel = ViewModelProviders.Of(this).Get(() => DependencyLocator.Current.CreateVehicleNoteViewModel());
            // A view model that Get returns already holding an Input is not reset from the intent.
            if (_viewModel.Input == null)
                _viewModel.Input = Intent.GetFromSerializedJson<VehicleNoteViewInput>(InputKey);
            _viewModel.NavigationService = this;

            SetContentView(Resource.Layout.activity_vehicle_note);

            SetBindings();

            // Back goes through CancelCommand, like the cancel button, instead of finishing at
            // once.
            OnBackPressedDispatcher.AddCallback(new BackPressedCallback(true, () => _viewModel.CancelCommand.Execute(null)));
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
            TitleTextView.Text = _viewModel.Title;
            DescriptionTextView.Text = _viewModel.Description;
            NoteEditText.Hint = _viewModel.Placeholder;
            // The length filter refuses typed or pasted text beyond MaximumLength characters; with
            // a MaximumLength of 500, for example, the 501st character is not accepted.
            NoteEditText.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(_viewModel.MaximumLength) });
            SaveButton.Text = _viewModel.SaveButtonTitle;
            CancelButton.Text = _viewModel.CancelButtonTitle;

            // The binding is two-way, so each edit updates CurrentNote and a change in CurrentNote
            // rewrites the field.
            Bindings.Add(this.SetBinding(() => _viewModel.CurrentNote, () => NoteEditText.Text, BindingMode.TwoWay));

            _commands.Add(SaveButton.SetDetachableClickCommand(_viewModel.SaveCommand));
            _commands.Add(CancelButton.SetDetachableClickCommand(_viewModel.CancelCommand));
        }
    }
}
