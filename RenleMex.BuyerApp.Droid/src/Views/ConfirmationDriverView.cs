/*
 * Read-only card showing the collector's name, email and notes on a confirmation screen.
 * Initialize finds the labels and the two section containers, and each Bind overload copies text
 * from its own view model. Sections are hidden with Gone when the model says not to show them.
 * Only the DriverViewModel overload also styles values that differ from before: name in bold
 * italic, email and notes in italic.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.ViewModels.Collections;

namespace RenleMex.BuyerApp.Droid.Views
{
    /// <summary>
    /// Each constructor inflates confirmation_driver_view through Initialize, so both Bind
    /// overloads can run as soon as the view exists.
    /// </summary>
    public class ConfirmationDriverView : LinearLayout
    {
        private TextView _collectorName;
        /// <summary>
        /// The section containers, not just the text views, are hidden, so a label never shows
        /// without its value.
        /// </summary>
        private ViewGroup _emailSection;
        private TextView _collectorEmailLabel;
        private TextView _collectorEmailText;

        private ViewGroup _notesSection;
        private TextView _collectorNoteLabel;
        private TextView _collectorNoteText;

        public ConfirmationDriverView(Context context) : base(context)
        {
            Initialize();
        }

        public ConfirmationDriverView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public ConfirmationDriverView(
            Context context,
            IAttributeSet attrs,
            int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize();
        }

        /// <summary>
        /// A one-time copy with no bindings, so later changes to the view model are not shown until
        /// Bind runs again.
        /// </summary>
        public void Bind(DriverViewModel viewModel)
        {
            _collectorName.Text = viewModel.ConfirmationCollectorText;

            _collectorEmailLabel.Text = viewModel.EmailText;
            _collectorEmailText.Text = viewModel.Email;

            _collectorNoteLabel.Text = viewModel.NotesText;
            _collectorNoteText.Text = viewModel.Notes;

            // Gone removes the section from the layout, so the sections below move up rather than
            // leaving a gap.
            _notesSection.Visibility = viewModel.ShouldDisplayConfirmationNotes ? ViewStates.Visible : ViewStates.Gone;
            _emailSection.Visibility = viewModel.ShouldDisplayConfirmationEmail ? ViewStates.Visible : ViewStates.Gone;

            if (viewModel.NameChanged)
            {
                // Passing the current Typeface keeps the font family and only changes the style.
                _collectorName.SetTypeface(_collectorName.Typeface, TypefaceStyle.BoldItalic);
            }

            if (viewModel.EmailChanged)
            {
                _collectorEmailText.SetTypeface(_collectorEmailText.Typeface, TypefaceStyle.Italic);
            }

            if (viewModel.NotesChanged)
            {
                _collectorNoteText.SetTypeface(_collectorNoteText.Typeface, TypefaceStyle.Italic);
            }
        }

        /// <summary>
        /// Same text and section visibility as the driver overload, but with no changed-field
        /// styling.
        /// </summary>
        public void Bind(SummaryCollectionAgentViewModel viewModel)
        {
            _collectorName.Text = viewModel.ConfirmationCollectorText;

            _collectorEmailLabel.Text = viewModel.EmailText;
            _collectorEmailText.Text = viewModel.Email;

            _collectorNoteLabel.Text = viewModel.NotesText;
            _collectorNoteText.Text = viewModel.Notes;

            _notesSection.Visibility = viewModel.ShouldDisplayConfirmationNotes ? ViewStates.Visible : ViewStates.Gone;
            _emailSection.Visibility = viewModel.ShouldDisplayConfirmationEmail ? ViewStates.Visible : ViewStates.Gone;
        }

        private void Initialize()
        {
            // The cast requires an Activity context. Any other context throws
            // InvalidCastException.
            var inflater = ((Android.App.Activity)Context).LayoutInflater;
            // With attachToRoot true the returned view is this layout itself, so the lookups below
            // search the inflated children.
            var view = inflater.Inflate(
                Resource.Layout.confirmation_driver_view,
                this,
                true);

            _collectorName = view.FindViewById<TextView>(Resource.Id.collectorNameOnTable);

            _emailSection = view.FindViewById<ViewGroup>(Resource.Id.emailSection);
            _collectorEmailLabel = view.FindViewById<TextView>(Resource.Id.collectorEmailLable);
            _collectorEmailText = view.FindViewById<TextView>(Resource.Id.collectorEmailOnTable);

            _notesSection = view.FindViewById<ViewGroup>(Resource.Id.notesSection);
            _collectorNoteLabel = view.FindViewById<TextView>(Resource.Id.collectorNotesLable);
            _collectorNoteText = view.FindViewById<TextView>(Resource.Id.collectorNotesOnTable);
        }
    }
}
