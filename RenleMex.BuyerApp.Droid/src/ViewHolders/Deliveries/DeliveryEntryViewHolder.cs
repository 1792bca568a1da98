/*
 * Inflates one delivery entry row (icon, title, info text) from the DeliveryListingViewHolder
 * layout, for a LinearLayout the caller fills by hand. Bind copies the view model's values in
 * once, with no change tracking afterwards. A tap on the root view calls OnSelected on the bound
 * view model, and does nothing if Bind has not run yet.
 */
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.ViewModels.Deliveries;
using System;
using RenleMex.BuyerApp.Droid.Extensions;

namespace RenleMex.BuyerApp.Droid.ViewHolders.Deliveries
{
    public class DeliveryEntryViewHolder
    {
        private DeliveryEntryViewModel _viewModel;
        private ImageView _entryIcon;
        private TextView _entryTitleTextView;
        private TextView _entryDescriptionTextView;

        public DeliveryEntryViewHolder(LinearLayout parent)
        {
            // The view is not attached to the parent here; the caller adds RootView.
            RootView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.DeliveryListingViewHolder, parent, false);
            _entryIcon = RootView.FindViewById<ImageView>(Resource.Id.deliveryEntryIconImageView);
            _entryTitleTextView = RootView.FindViewById<TextView>(Resource.Id.deliveryEntryTitleTextView);
            _entryDescriptionTextView = RootView.FindViewById<TextView>(Resource.Id.deliveryEntryInfoTextView);
            RootView.Click += OnClick;
        }

        public View RootView { get; set; }
        
        public void Bind(DeliveryEntryViewModel viewModel)
        {
            _viewModel = viewModel;
            _entryIcon.SetImageResource(_viewModel.GetDeliveryEntryDrawableId());
            _entryTitleTextView.Text = _viewModel.EntryTitle;
            _entryDescriptionTextView.Text = _viewModel.EntryInfo;
        }

        private void OnClick(object sender, EventArgs e)
        {
            _viewModel?.OnSelected();
        }
    }
}
