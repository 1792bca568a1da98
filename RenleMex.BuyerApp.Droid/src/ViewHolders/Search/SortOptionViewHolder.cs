/*
 * Shows one sort option row: its name, plus a check mark when the option is selected. Bind only
 * copies values, so there is nothing to release when the holder is reused.
 */
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.ViewModels.Search;
using RenleMex.BuyerApp.Droid.Adapters;

namespace RenleMex.BuyerApp.Droid.ViewHolders.Search
{
    public class SortOptionViewHolder : ListItemViewHolder<SortOptionCellViewModel>
    {
        private TextView _nameTextView;
        private ImageView _checkMarkImageView;

        public SortOptionViewHolder(View itemView) : base(itemView)
        {
            _nameTextView = itemView.FindViewById<TextView>(Resource.Id.filter_name_text_view);
            _checkMarkImageView = itemView.FindViewById<ImageView>(Resource.Id.filter_detail_sort_order_selected_check_mark);
        }

        public override void Bind(SortOptionCellViewModel element)
        {
            _nameTextView.Text = element.Name;
            _checkMarkImageView.Visibility = element.IsChecked ? ViewStates.Visible : ViewStates.Invisible;
            // The content description gives screen readers the same selected state that the check
            // mark shows; Invisible keeps the row's layout unchanged.
            ItemView.ContentDescription = element.IsChecked ? "Checked" : "Unchecked";
        }
    }
}
