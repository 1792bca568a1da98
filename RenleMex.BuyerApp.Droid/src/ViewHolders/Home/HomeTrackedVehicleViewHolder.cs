/*
 * Fills a horizontally scrolling card for a tracked vehicle with its description, registration
 * number and an image loaded through Picasso. A click on the card reports the bound view model to
 * ItemSelectedListener, read at tap time, so recycled cards report their current item. Bind
 * detaches earlier links, stores the view model and refills the views. SafeDispose cancels the
 * image load, clears the bitmap and detaches the same links. Horizontal decoration adds a
 * commonSeparator12x0 gap after each card and nothing before it.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.VehicleLists;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using GalaSoft.MvvmLight.Helpers;
using Square.Picasso;

namespace RenleMex.BuyerApp.Droid.ViewHolders.Home
{
    public class HomeTrackedVehicleViewHolder : RecyclerView.ViewHolder, ISelectableViewHolder<VehicleCellViewModel>, IHorizontalDecoratedViewHolder, ISafeDisposable
    {
        private VehicleCellViewModel _viewModel;
        private ViewGroup _trackedVehicleCard;
        private ImageView _trackedVehicleImageView;
        private TextView _trackedVehicleDescription;
        private TextView _trackedVehicleRegistrationNumber;

        private readonly List<Binding> _bindings = new List<Binding>();
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        public HomeTrackedVehicleViewHolder(View view) : base(view)
        {
            _trackedVehicleCard = view.FindViewById<ViewGroup>(Resource.Id.trackedVehicleCard);
            _trackedVehicleImageView = view.FindViewById<ImageView>(Resource.Id.trackedVehicleImageView);
            _trackedVehicleDescription = view.FindViewById<TextView>(Resource.Id.trackedVehicleDescriptionTextView);
            _trackedVehicleRegistrationNumber = view.FindViewById<TextView>(Resource.Id.trackedVehicleRegistrationNumberTextView);

            _trackedVehicleCard.Click += OnItemTapped;
        }

        public int StartSeparatorHeightInPixels => 0;

        public int EndSeparatorHeightInPixels => ItemView.Resources.GetDimensionPixelSize(Resource.Dimension.commonSeparator12x0);

        public IItemSelectedListener<VehicleCellViewModel> ItemSelectedListener { get; set; }

        /// <summary>
        /// The request is cancelled before the bitmap is cleared, so no pending load can put an
        /// image back afterwards; Unbind then detaches any remaining links.
        /// </summary>
        public void SafeDispose()
        {
            Picasso.Get().CancelRequest(_trackedVehicleImageView);
            _trackedVehicleImageView.SetImageBitmap(null);
            Unbind();
        }

        public void Bind(VehicleCellViewModel viewModel)
        {
            // Unbind runs before the field is replaced, so links from the previous item are gone
            // before the new one is shown.
            Unbind();
            _viewModel = viewModel;
            Bind();
        }

        private void Bind()
        {
            _trackedVehicleDescription.Text = _viewModel.VehicleDescription;
            _trackedVehicleRegistrationNumber.Text = _viewModel.RegistrationNumber;
            LoadImage();
        }

        private void Unbind()
        {
            _bindings.DetachAll();
            _eventToCommandInfo.DetachAll();
        }

        private void LoadImage()
        {
            _trackedVehicleImageView.ClipToOutline = true;

            // A valid link loads with the placeholder shown meanwhile; Fit and CenterInside scale
            // the image to sit whole inside the view's bounds.
            if (_viewModel.ImageLink.IsValidUri())
            {
                Picasso.Get().Load(_viewModel.ImageLink).Fit().CenterInside().Placeholder(Resource.Drawable.imagePlaceholder).
                        Into(_trackedVehicleImageView);
                return;
            }

            // For an invalid link, any earlier request on this reused view is cancelled first so
            // it cannot overwrite the placeholder set next.
            Picasso.Get().CancelRequest(_trackedVehicleImageView);
            _trackedVehicleImageView.SetImageResource(Resource.Drawable.imagePlaceholder);
        }

        private void OnItemTapped(object sender, EventArgs e)
        {
            ItemSelectedListener?.OnItemSelected(_viewModel);
        }
    }
}
