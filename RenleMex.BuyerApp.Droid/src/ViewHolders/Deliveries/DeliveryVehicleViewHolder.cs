/*
 * Lays out a delivery vehicle card: registration, an optional invoice-type badge, location,
 * description, price, and a footer whose background, highlighted text and optional action button
 * come from the delivery status. Bind detaches the previous item's button command, stores the new
 * view model and copies every value into the views. Colours and backgrounds come from extension
 * methods on the invoice-type and delivery-status view models, resolved with the item view's
 * Context. The image is fetched last through Picasso, and SafeDispose cancels that request and
 * clears the bitmap. As a vertically decorated holder, the card asks for no space above and a
 * commonSeparator12x0 gap below.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Deliveries;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using GalaSoft.MvvmLight.Helpers;
using Square.Picasso;

namespace RenleMex.BuyerApp.Droid.ViewHolders.Deliveries
{
    public class DeliveryVehicleViewHolder : RecyclerView.ViewHolder, IVerticalDecoratedViewHolder
    {
        private DeliveryVehicleCellViewModel _viewModel;
        private ImageView _vehicleImageView;
        private TextView _registrationNumberTextView;
        private TextView _invoiceStatusTextView;
        private TextView _deliveryVehicleLocationTextView;
        private TextView _vehicleDescriptionTextView;
        private TextView _vehiclePriceTextView;
        private ViewGroup _deliveryStatusLayout;
        private TextView _deliveryStatusInfoTextView;
        private TextView _deliveryStatusActionButton;

        private readonly List<Binding> _bindings = new List<Binding>();
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        public DeliveryVehicleViewHolder(View view) : base(view)
        {
            _vehicleImageView = view.FindViewById<ImageView>(Resource.Id.deliveryVehicleImageView);
            _registrationNumberTextView = view.FindViewById<TextView>(Resource.Id.deliveryVehicleRegistrationNumberTextView);
            _invoiceStatusTextView = view.FindViewById<TextView>(Resource.Id.deliveryVehicleInvoiceTypeTextView);
            _deliveryVehicleLocationTextView = view.FindViewById<TextView>(Resource.Id.deliveryVehicleLocationTextView);
            _vehicleDescriptionTextView = view.FindViewById<TextView>(Resource.Id.deliveryVehicleDescriptionTextView);
            _vehiclePriceTextView = view.FindViewById<TextView>(Resource.Id.deliveryVehiclePriceTextView);
            _deliveryStatusLayout = view.FindViewById<ViewGroup>(Resource.Id.deliveryVehicleFooterLayout);
            _deliveryStatusInfoTextView = view.FindViewById<TextView>(Resource.Id.deliveryVehicleStatusInfoTextView);
            _deliveryStatusActionButton = view.FindViewById<TextView>(Resource.Id.deliveryVehicleStatusActionButton);
        }

        public int TopSeparatorHeightInPixels => 0;
        public int BottomSeparatorHeightInPixels => ItemView.Resources.GetDimensionPixelSize(Resource.Dimension.commonSeparator12x0);

        /// <summary>
        /// Null-propagating on ItemView; the styling extensions in Bind receive whatever this
        /// returns.
        /// </summary>
        private Context Context => ItemView?.Context;

        /// <summary>
        /// The pending load is cancelled before the bitmap is cleared, so no request can put an
        /// image back afterwards.
        /// </summary>
        public void SafeDispose()
        {
            Picasso.Get().CancelRequest(_vehicleImageView);
            _vehicleImageView.SetImageBitmap(null);
        }

        public void Bind(DeliveryVehicleCellViewModel viewModel)
        {
            Unbind();
            _viewModel = viewModel;
            Bind();
        }

        private void Bind()
        {
            _registrationNumberTextView.Text = _viewModel.RegistrationNumber;
            // Visibility and text are set separately, so the badge text is still refreshed while
            // the badge is Gone.
            _invoiceStatusTextView.Visibility = _viewModel.ShouldDisplayInvoiceType ? ViewStates.Visible : ViewStates.Gone;
            _invoiceStatusTextView.Text = _viewModel.InvoiceTypeText;

            // Colour and background are assigned on every Bind, so a recycled card does not keep
            // the previous invoice type's styling.
            _invoiceStatusTextView.SetTextColor(_viewModel.InvoiceTypeVM.GetTextColor(Context));
            _invoiceStatusTextView.Background = _viewModel.InvoiceTypeVM.GetBackground(Context);
            
            _deliveryVehicleLocationTextView.Text = _viewModel.Location;
            _vehicleDescriptionTextView.Text = _viewModel.Description;
            _vehiclePriceTextView.Text = _viewModel.VehiclePrice;
            _deliveryStatusLayout.Background = _viewModel.DeliveryStatusVM.GetFooterBackground(Context);
            _deliveryStatusInfoTextView.Text = _viewModel.FooterText;
            // Both calls target BoldedFooterText within the footer text already set on the view,
            // so they must follow the Text assignment above.
            _deliveryStatusInfoTextView.BoldSubstring(_viewModel.BoldedFooterText);
            _deliveryStatusInfoTextView.ColorSubstring(_viewModel.BoldedFooterText, _viewModel.DeliveryStatusVM.GetFooterBoldTextColor());
            _deliveryStatusActionButton.Visibility = _viewModel.ShouldDisplayFooterButton ? ViewStates.Visible : ViewStates.Gone;
            _deliveryStatusActionButton.Text = _viewModel.FooterButtonTitle;
            // The returned link is stored so Unbind can detach this command before the card is
            // rebound.
            _eventToCommandInfo.Add(_deliveryStatusActionButton.SetDetachableClickCommand(_viewModel.DeliveryCellActionButtonCommand));

            LoadImage();
        }

        private void Unbind()
        {
            _bindings.DetachAll();
            _eventToCommandInfo.DetachAll();
        }

        private void LoadImage()
        {
            // A link that isn't a valid address shows the placeholder instead of being handed to Picasso.
            _vehicleImageView.ClipToOutline = true;
            if (!_viewModel.ImageLink.IsValidUri())
            {
                // Cancelling first stops an earlier request for this reused view from finishing
                // later and replacing the placeholder.
                Picasso.Get().CancelRequest(_vehicleImageView);
                _vehicleImageView.SetImageResource(Resource.Drawable.imagePlaceholder);
                return;
            }
            // Fit sizes the request to the view's bounds, and CenterInside keeps the whole image
            // visible inside them.
            Picasso.Get().Load(_viewModel.ImageLink).Fit().CenterInside().Placeholder(Resource.Drawable.imagePlaceholder).
                         Into(_vehicleImageView);
        }
    }
}
