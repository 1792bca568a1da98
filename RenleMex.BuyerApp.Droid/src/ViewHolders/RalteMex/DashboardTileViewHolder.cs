/*
 * Shows one dashboard tile in a RecyclerView. The constructor looks up the card's child views once
 * and wires the card click. Bind copies the tile view model's accessibility description, title,
 * subtitle, icon and count state into those views. A tap hands the most recently bound view model
 * to ItemSelectedListener, which is read at click time and so has to be assigned before the card
 * is tapped.
 */
using System;
using Android.Graphics;
using Android.Widget;
using AndroidX.CardView.Widget;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using Android.Views;

namespace RenleMex.BuyerApp.Droid.ViewHolders.RalteMex
{
    public class DashboardTileViewHolder : RecyclerView.ViewHolder, ISelectableViewHolder<RalteMexDashboardTileViewModel>
    {
        /// <summary>
        /// Last view model passed to Bind; a recycled holder reports this one on click, not the
        /// item it showed earlier.
        /// </summary>
        private RalteMexDashboardTileViewModel _viewModel;

        private CardView _tileCardView;
        private TextView _titleTextView;
        private TextView _subtitleTextView;
        private TextView _countTextView;
        private ImageView _tileIconImageView;
        private ProgressBar _loadingProgressBar;

        public DashboardTileViewHolder(View view) : base(view)
        {
            _tileCardView = view.FindViewById<CardView>(Resource.Id.RalteMexDashboardTileCardView);
            _titleTextView = view.FindViewById<TextView>(Resource.Id.RalteMexDashboardUiTitle);
            _subtitleTextView = view.FindViewById<TextView>(Resource.Id.RalteMexDashboardUiSubtitle);
            _countTextView = view.FindViewById<TextView>(Resource.Id.RalteMexDashboardTileCount);
            _tileIconImageView = view.FindViewById<ImageView>(Resource.Id.RalteMexDashboardTileIcon);
            _loadingProgressBar = view.FindViewById<ProgressBar>(Resource.Id.RalteMexDashboardTileLoadingProgressBar);

            // Subscribed once in the constructor rather than in Bind, so rebinding a recycled
            // holder never stacks extra click handlers.
            _tileCardView.Click += ItemSelected;
        }

        public IItemSelectedListener<RalteMexDashboardTileViewModel> ItemSelectedListener { get; set; }

        public void Bind(RalteMexDashboardTileViewModel viewModel)
        {
            _viewModel = viewModel;

            _tileCardView.ContentDescription = _viewModel.GetDashboardTileContentDescription();
            _titleTextView.Text = _viewModel.TileTitle;
            _subtitleTextView.Text = _viewModel.TileInfo;
            _tileIconImageView.SetImageResource(_viewModel.GetDashboardTileDrawableId());

            // Exactly one of spinner and count is visible; Gone rather than Invisible lets the
            // layout drop the hidden view's space.
            if (_viewModel.CountsLoading)
            {
                _loadingProgressBar.Visibility = ViewStates.Visible;
                _countTextView.Visibility = ViewStates.Gone;
            }
            else
            {
                _loadingProgressBar.Visibility = ViewStates.Gone;
                _countTextView.Visibility = ViewStates.Visible;

                // The count text is only written when loading has finished; while loading,
                // whatever text the recycled view held stays in the hidden view.
                _countTextView.Text = _viewModel.TileCount;
            }

            // Both branches assign a color on every bind, so a holder that last showed an error
            // does not keep the red count for a view model without one.
            Color color = _viewModel.HasError ? _tileCardView.Context.GetColorCompat(Resource.Color.obrovio_accessible_red) : _tileCardView.Context.GetColorCompat(Resource.Color.obrovio_accessible_dark_gray);
            _countTextView.SetTextColor(color);
        }

        private void ItemSelected(object sender, EventArgs e)
        {
            ItemSelectedListener.OnItemSelected(_viewModel);
        }
    }
}
