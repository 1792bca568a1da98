/*
 * Shows one bids menu option as a recycler row: an image chosen from the option's type, a title
 * and details text. The constructor finds the views and subscribes to the row click once. Bind
 * only stores the view model and sets values, so a click reports whichever option was bound last.
 */
using System;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;

namespace RenleMex.BuyerApp.Droid.ViewHolders.Bids
{
    public class BidsMenuOptionViewHolder : RecyclerView.ViewHolder, ISelectableViewHolder<BidsMenuOptionCellViewModel>
    {
        public IItemSelectedListener<BidsMenuOptionCellViewModel> ItemSelectedListener { get; set; }

        private BidsMenuOptionCellViewModel _viewModel;

        private ImageView _itemImageView;
        private TextView _titleTextView;
        private TextView _detailsTextView;

        public BidsMenuOptionViewHolder(View view) : base(view)
        {
            _itemImageView = view.FindViewById<ImageView>(Resource.Id.image_view);
            _titleTextView = view.FindViewById<TextView>(Resource.Id.title);
            _detailsTextView = view.FindViewById<TextView>(Resource.Id.details);
            // Subscribed here rather than in Bind, so rebinding a recycled row never adds a second
            // handler.
            view.Click += ItemSelected;
        }

        public void Bind(BidsMenuOptionCellViewModel viewModel)
        {
            _viewModel = viewModel;
            _itemImageView.SetImageResource(_viewModel.TypeViewModel.GetImageResource());
            _titleTextView.Text = viewModel.Title;
            _detailsTextView.Text = viewModel.Details;
        }

        private void ItemSelected(object sender, EventArgs e)
        {
            // Nothing happens without a listener, and a click before any Bind passes null.
            ItemSelectedListener?.OnItemSelected(_viewModel);
        }
    }
}
