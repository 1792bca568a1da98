/*
 * Shows a live-sale note cell. Bind copies the note text into its view and does nothing when
 * handed the view model it already shows. The holder asks the list's vertical decoration for no
 * gap above itself and a size8 gap below.
 */
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.ViewModels.LiveSale;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using System;
using AndroidX.RecyclerView.Widget;

namespace RenleMex.BuyerApp.Droid.ViewHolders.LiveSale
{
    public class LiveSaleNotesCellViewHolder : RecyclerView.ViewHolder, IVerticalDecoratedViewHolder, ILiveSaleCell
    {
        private LiveSaleNotesCellViewModel _viewModel;
        private TextView _noteTextView;

        public LiveSaleNotesCellViewHolder(View view) : base(view)
        {
            _noteTextView = view.FindViewById<TextView>(Resource.Id.liveSaleRecyclerView_notesCell_noteTextView);
        }

        public int TopSeparatorHeightInPixels => 0;

        public int BottomSeparatorHeightInPixels => ItemView.Resources.GetDimensionPixelSize(Resource.Dimension.size8);

        public void Bind(ILiveSaleCellViewModel cellViewModel)
        {
            // This is also true when both are null, so binding null on a fresh holder does
            // nothing. Any other view model type fails at the cast below.
            if (Object.Equals(_viewModel, cellViewModel))
            {
                return;
            }

            _viewModel = (LiveSaleNotesCellViewModel)cellViewModel;
            _noteTextView.Text = _viewModel.Note;
        }

    }
}
