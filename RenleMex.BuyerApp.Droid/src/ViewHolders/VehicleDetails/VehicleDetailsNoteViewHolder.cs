/*
 * Shows a vehicle note row: a label, an add/edit button and, only when a note exists, a separator
 * and the note text. Values are copied once per Bind rather than bound. The add/edit click is
 * linked to NotesCommand through a detachable link that is replaced on each Bind and detached by
 * SafeDispose.
 */
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using EventHandler = System.EventHandler;

using System.Collections.Generic;

namespace RenleMex.BuyerApp.Droid.ViewHolders.VehicleDetails
{
    public class VehicleDetailsNoteViewHolder : RecyclerView.ViewHolder, IVehicleDetailsCell, IVerticalDecoratedViewHolder, ISafeDisposable
    {
        private VehicleDetailsNoteCellViewModel _viewModel;

        private TextView _vehicleNoteTextView;
        private TextView _addEditTextView;
        private View _separatorView;
        private TextView _notesTextView;

        private List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        public VehicleDetailsNoteViewHolder(View view) : base(view)
        {
            _vehicleNoteTextView = view.FindViewById<TextView>(Resource.Id.vehicleNoteTextView);
            _addEditTextView = view.FindViewById<TextView>(Resource.Id.addEditTextView);
            _separatorView = view.FindViewById<View>(Resource.Id.separatorView);
            _notesTextView = view.FindViewById<TextView>(Resource.Id.vehicleNote);
        }

        public int TopSeparatorHeightInPixels
        {
            get { return ItemView.Resources.GetDimensionPixelSize(Resource.Dimension.report_bottom_spacer); }
        }

        public int BottomSeparatorHeightInPixels
        {
            get { return ItemView.Resources.GetDimensionPixelSize(Resource.Dimension.standard_padding); }
        }

        public void SafeDispose()
        {
            UnbindNotesCommand();
        }

        public void Bind(IVehicleDetailsCellViewModel cellViewModel)
        {
            // object.Equals returns early for the same instance or for a match under the view
            // model's own Equals, so unchanged rows skip re-copying text and re-linking the
            // command. Two nulls are also equal, so binding null to a fresh holder returns here.
            if (Equals(_viewModel, cellViewModel))
            {
                return;
            }

            // Throws InvalidCastException for any other cell view model type.
            _viewModel = (VehicleDetailsNoteCellViewModel)cellViewModel;

            _vehicleNoteTextView.Text = _viewModel.NoteLabel;
            _addEditTextView.Text = _viewModel.AddEditButtonTitle;
            _notesTextView.Text = _viewModel.Note;

            // Detaching before attaching ensures only one command runs per tap.
            UnbindNotesCommand();
            BindNotesCommand();

            // Gone removes the separator and note from the layout, so the row shrinks when there
            // is no note.
            var visibility = _viewModel.HasNote ? ViewStates.Visible : ViewStates.Gone;
            _separatorView.Visibility = visibility;
            _notesTextView.Visibility = visibility;
        }

        private void BindNotesCommand()
        {
            _eventToCommandInfo.Add(_addEditTextView.SetDetachableClickCommand(_viewModel.NotesCommand));
        }

        private void UnbindNotesCommand()
        {
            _eventToCommandInfo.DetachAll();
        }
    }
}
