/*
 * Shows a newer-version notice in a dialog-styled activity: a title, a subtitle with a bold part,
 * release notes and two buttons, all taken from the view model's Input. The input arrives as
 * serialized JSON in the intent. Because the screen is single-top, a later intent for it goes to
 * OnNewIntent, which swaps in the new input and rewrites the texts. Update asks the view model to
 * open the store, cancel and back both run CancelCommand, and the view model closes the screen
 * through Dismiss.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.ViewModels.Startup;
using RenleMex.BuyerApp.Core.Views.Navigation;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;

namespace RenleMex.BuyerApp.Droid.Activities.Startup
{
    /// <summary>
    /// Tells of a newer version, with a way to the store; back runs the view model's cancel.
    /// </summary>
    [Activity(Label = "VersionAcknowledgementActivity", Theme = "@style/DialogActivity", ScreenOrientation = ScreenOrientation.Behind, LaunchMode = LaunchMode.SingleTop)]
    public class VersionAcknowledgementActivity : BaseActivity, IVersionAcknowledgementNavigationService
    {
        /// <summary>
        /// Shared extra name for NewSingleTopIntent, OnCreate and OnNewIntent.
        /// </summary>
        private const string InputKey = "VersionAcknowledgementInput";

        private readonly List<EventToCommandInfo> _commands = new List<EventToCommandInfo>();

        private VersionAcknowledgementViewModel _viewModel;

        private TextView _titleTextView;
        private TextView _subtitleTextView;
        private TextView _releaseNotesTextView;
        private Button _updateButton;
        private TextView _cancelButton;

        public static Intent NewSingleTopIntent(Context context, VersionAcknowledgementInput input)
        {
            var intent = new Intent(context, typeof(VersionAcknowledgementActivity));
            intent.PutAsSerializedJson(InputKey, input);
            // With SingleTop, starting this screen while it is already on top delivers the intent
            // to OnNewIntent instead of stacking a second copy.
            intent.AddFlags(ActivityFlags.SingleTop);

            return intent;
        }

        public TextView TitleTextView => _titleTextView ?? (_titleTextView = FindViewById<TextView>(Resource.Id.version_acknowledgement_title_text_view));
        public TextView SubtitleTextView => _subtitleTextView ?? (_subtitleTextView = FindViewById<TextView>(Resource.Id.version_acknowledgement_subtitle_text_view));
        public TextView ReleaseNotesTextView => _releaseNotesTextView ?? (_releaseNotesTextView = FindViewById<TextView>(Resource.Id.version_acknowledgement_release_notes_text_view));
        public Button UpdateButton => _updateButton ?? (_updateButton = FindViewById<Button>(Resource.Id.version_acknowledgement_update_button));
        public TextView CancelButton => _cancelButton ?? (_cancelButton = FindViewById<TextView>(Resource.Id.version_acknowledgement_cancel_button));

        #region IVersionAcknowledgementNavigationService

        public void Dismiss()
        {
            Finish();
        }

        public void NavigateToStore()
        {
            // Opens the store listing through an activity extension.
            this.OpenGooglePlayStore();
        }

        #endregion

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (AppRestarted)
                return;

            _viewModel = ViewModelProviders.Of(this).Get(() => DependencyLocator.Current.CreateVersionAcknowledgementViewModel());
            // A view model that Get returns with an Input already set keeps it; only one without
            // an Input reads the intent.
            if (_viewModel.Input == null)
                _viewModel.Input = Intent.GetFromSerializedJson<VersionAcknowledgementInput>(InputKey);
            _viewModel.NavigationService = this;

            SetContentView(Resource.Layout.activity_version_acknowledgement);

            SetBindings();

            // Back does not simply finish; it runs the same cancel command as the cancel button.
            OnBackPressedDispatcher.AddCallback(new BackPressedCallback(true, () => _viewModel.CancelCommand.Execute(null)));
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);

            // A later check replaces what this screen shows.
            _viewModel.Input = intent.GetFromSerializedJson<VersionAcknowledgementInput>(InputKey);
            // Only the texts are redone, and the command links made in SetBindings stay in place.
            SetTexts();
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
            // The texts live in their own method because OnNewIntent has to repeat them for a new
            // input.
            SetTexts();

            _commands.Add(UpdateButton.SetDetachableClickCommand(_viewModel.UpdateCommand));
            _commands.Add(CancelButton.SetDetachableClickCommand(_viewModel.CancelCommand));

            // Tapping outside the dialog area does not finish the activity, leaving the two
            // buttons and back as the ways out.
            SetFinishOnTouchOutside(false);
        }

        private void SetTexts()
        {
            TitleTextView.Text = _viewModel.Title;
            SubtitleTextView.Text = _viewModel.Subtitle;
            SubtitleTextView.BoldSubstring(_viewModel.SubtitleHighlightedText);
            ReleaseNotesTextView.Text = _viewModel.ReleaseNotes;
            UpdateButton.Text = _viewModel.UpdateButtonTitle;
            CancelButton.Text = _viewModel.NegativeButtonTitle;
        }
    }
}
