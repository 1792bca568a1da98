/*
 * Fills a sticky-header sectioned list row for a booked vehicle. The row shows a description,
 * registration, booking date, a manage-booking button wired to the view model's command, and a
 * remotely loaded image. The constructor looks up the child views once and hooks the card's click,
 * which passes the current view model to ItemSelectedListener. Each public Bind first detaches
 * whatever the previous view model attached, then stores the new one and fills the views, so links
 * made for an earlier item are removed before the new item's are added. SafeDispose cancels any
 * pending Picasso load into the image view and clears its bitmap.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.ViewModels.Collections;
using RenleMex.BuyerApp.Droid.Adapters;
using static Org.Ixretix.Stickyheaders.SectioningAdapter;
using Square.Picasso;
using System;
using System.Collections.Generic;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Droid.Extensions;
using GalaSoft.MvvmLight.Helpers;

namespace RenleMex.BuyerApp.Droid.ViewHolders.Collections
{
    public class BookedVehicleCellViewHolder : ItemViewHolder, ISelectableViewHolder<BookedVehicleCellViewModel>, ISafeDisposable
    {
        private FrameLayout _bookedItemCard;
        private ImageView _bookedVehicleImageView;
        private TextView _registrationNumberTextView;
        private TextView _bookedVehicleDescriptionTextView;
        private TextView _bookedVehicleInfoTextView;
        private TextView _manageBookingButton;
        private Context _context;
        private BookedVehicleCellViewModel _viewModel;
        
        private readonly List<Binding> _bindings = new List<Binding>();
        /// <summary>
        /// Holds the click-to-command links made in Bind, so Unbind can detach them before the next
        /// view model is attached.
        /// </summary>
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        public BookedVehicleCellViewHolder(View view) : base(view)
        {
            _bookedItemCard = view.FindViewById<FrameLayout>(Resource.Id.bookedVehicleItemCard);
            _bookedVehicleImageView = view.FindViewById<ImageView>(Resource.Id.bookedVehicleImageView);
            _registrationNumberTextView = view.FindViewById<TextView>(Resource.Id.vehicleRegistrationNumberTextView);
            _bookedVehicleDescriptionTextView = view.FindViewById<TextView>(Resource.Id.bookedVehicleDescriptionTextView);
            _bookedVehicleInfoTextView = view.FindViewById<TextView>(Resource.Id.bookedVehicleInfoTextView);
            _manageBookingButton = view.FindViewById<TextView>(Resource.Id.manageBookingButton);
            // Subscribed once for the holder's lifetime. The handler reads _viewModel at tap time,
            // so a recycled row reports the item bound at that moment.
            _bookedItemCard.Click += ItemSelected;
            _context = view.Context;
        }

        public IItemSelectedListener<BookedVehicleCellViewModel> ItemSelectedListener { get; set; }

        public void SafeDispose()
        {
            Picasso.Get().CancelRequest(_bookedVehicleImageView);
            _bookedVehicleImageView.SetImageBitmap(null);
        }

        public void Bind(BookedVehicleCellViewModel viewModel)
        {
            // Unbind runs before the field is replaced, so the previous item's command links are
            // detached before new ones are added to the same lists.
            Unbind();
            _viewModel = viewModel;
            Bind();
        }

        private void Bind()
        {
            _bookedVehicleDescriptionTextView.Text = _viewModel.Description;
            _registrationNumberTextView.Text = _viewModel.RegistrationNumber;
            _bookedVehicleInfoTextView.Text = _viewModel.BookingDate;
            _manageBookingButton.Text = _viewModel.ManageBookingButtonTitle;
            // The returned link is stored so the next Bind can detach this command through Unbind.
            _eventToCommandInfo.Add(_manageBookingButton.SetDetachableClickCommand(_viewModel.ManageCollectionsCommand));

            LoadImage();
        }

        private void Unbind()
        {
            _bindings.DetachAll();
            _eventToCommandInfo.DetachAll();
        }

        private void LoadImage()
        {
            // Clips drawing to the view's outline, so the image is trimmed to the shape the view's
            // outline defines.
            _bookedVehicleImageView.ClipToOutline = true;
            if (!_viewModel.ImageLink.IsValidUri())
            {
                // Cancelling before showing the placeholder stops an earlier request for this
                // reused view from finishing later and replacing it.
                Picasso.Get().CancelRequest(_bookedVehicleImageView);
                _bookedVehicleImageView.SetImageResource(Resource.Drawable.imagePlaceholder);
                return;
            }
            // Fit sizes the request to the ImageView's bounds, and CenterInside scales the image
            // to fit whole inside them; the placeholder shows until the download completes.
            Picasso.Get().Load(_viewModel.ImageLink).Fit().CenterInside().Placeholder(Resource.Drawable.imagePlaceholder).
                    Into(_bookedVehicleImageView);
        }
        
        private void ItemSelected(object sender, EventArgs e)
        {
            ItemSelectedListener?.OnItemSelected(_viewModel);
        }
    }
}
