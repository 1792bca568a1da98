/*
 * Shows a collection vehicle's description in a RecyclerView row whose item view must itself be a
 * TextView; the constructor casts it once, and each Bind overwrites that view's text.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.ViewModels.Collections;

namespace RenleMex.BuyerApp.Droid.ViewHolders.Collections
{
    public class BookCollectionVehicleViewHolder : RecyclerView.ViewHolder
    {
        private TextView _textView;

        public BookCollectionVehicleViewHolder(View itemView) : base(itemView)
        {
            _textView = itemView as TextView;
        }

        public void Bind(BookCollectionVehicleViewModel viewModel)
        {
            _textView.Text = viewModel.CollectionVehicleDescription;
        }
    }
}
