/*
 * Fills one proxy-bid card in a recycler list from its view model: vehicle image, description,
 * sale name, lot and registration numbers, price, a footer styled by vehicle type and a navigation
 * button. Bind(viewModel) detaches the previous item's button command, stores the new model and
 * sets every view, then wires the button again and keeps that binding for the next Unbind.
 * SafeDispose cancels any image download, drops the bitmap and detaches the command when the row
 * is released.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.Transitions;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.ProxyBids;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using Square.Picasso;

namespace RenleMex.BuyerApp.Droid.ViewHolders.ProxyBids
{
    public class ProxyBidVehicleViewHolder : RecyclerView.ViewHolder, IVerticalDecoratedViewHolder, ISafeDisposable
    {
        private ProxyBidVehicleViewModel _viewModel;
        private ImageView _proxyBidVehicleImageView;
        private TextView _proxyBidVehicleDescription;
        private TextView _proxyBidVehicleSaleName;
        private TextView _proxyBidVehicleLotNumber;
        private TextView _proxyBidVehicleRegNumber;
        private TextView _proxyBidPriceLabel;
        private TextView _proxyBidPriceValue;
        private RelativeLayout _proxyBidBottomCardLayout;
        private TextView _proxyBidItemInfo;
        private TextView _proxyBidNavigationButton;

        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();
        
        /// <summary>
        /// Child views are found once per holder and only updated by later binds.
        /// </summary>
        public ProxyBidVehicleViewHolder(View view) : base(view)
        {
            _proxyBidVehicleImageView =  view.FindViewById<ImageView>(Resource.Id.proxy_bid_vehicle_image);
            _proxyBidVehicleDescription = view.FindViewById<TextView>(Resource.Id.proxy_bid_vehicle_description);
            _proxyBidVehicleSaleName = view.FindViewById<TextView>(Resource.Id.proxy_bid_vehicle_sale_name);
            _proxyBidPriceLabel = view.FindViewById<TextView>(Resource.Id.proxy_bid_price_label);
            _proxyBidPriceValue = view.FindViewById<TextView>(Resource.Id.proxy_bid_price_value);
            _proxyBidVehicleLotNumber = view.FindViewById<TextView>(Resource.Id.proxy_bid_vehicle_stock_number);
            _proxyBidVehicleRegNumber = view.FindViewById<TextView>(Resource.Id.proxy_bid_vehicle_registration_number);
            _proxyBidBottomCardLayout = view.FindViewById<RelativeLayout>(Resource.Id.proxy_bid_bottom_layout);
            _proxyBidItemInfo = view.FindViewById<TextView>(Resource.Id.proxy_bid_item_info);
            _proxyBidNavigationButton = view.FindViewById<TextView>(Resource.Id.proxy_bid_navigation_button);
        }

        /// <summary>
        /// No space above the card; the space below is the Separator_after_item dimension in
        /// pixels.
        /// </summary>
        public int TopSeparatorHeightInPixels => 0;
        public int BottomSeparatorHeightInPixels => ItemView.Resources.GetDimensionPixelSize(Resource.Dimension.Separator_after_item);

        /// <summary>
        /// Null-conditional, so it yields null instead of throwing when ItemView is null.
        /// </summary>
        private Context Context => ItemView?.Context;

        public void Bind(ProxyBidVehicleViewModel viewModel)
        {
            // Detaches the old command while the previous model is still stored, before the button
            // gets the new one.
            Unbind();
        
            _viewModel = viewModel;
        
            Bind();
        }

        public void SafeDispose()
        {
            // Cancelling first keeps a late download from filling the view after the bitmap is
            // cleared.
            Picasso.Get().CancelRequest(_proxyBidVehicleImageView);
            _proxyBidVehicleImageView.SetImageBitmap(null);
            
            Unbind();
        }

        private void Bind()
        {
            LoadImage();

            // The lot number is hidden unless the model asks for it, and its text is still set
            // below.
            _proxyBidVehicleLotNumber.Visibility = _viewModel.ShouldDisplayLotNumber ? ViewStates.Visible : ViewStates.Gone;

            _proxyBidVehicleDescription.Text = _viewModel.Description;
            _proxyBidVehicleLotNumber.Text = _viewModel.LotNumber;
            _proxyBidVehicleRegNumber.Text = _viewModel.RegistrationNumber;
            _proxyBidVehicleSaleName.Text = _viewModel.SaleName;
            _proxyBidPriceLabel.Text = _viewModel.ProxyBidPriceLabel;
            _proxyBidPriceValue.Text = _viewModel.ProxyBidPriceValue;
            _proxyBidNavigationButton.Text = _viewModel.NavigationButtonTitle;
            // The footer background is built from the vehicle type with the item's context, so
            // each bind replaces it.
            _proxyBidBottomCardLayout.Background = _viewModel.ProxyBidVehicleType.GetFooterBackground(Context);

            FormatProxyBidInfoText();

            _eventToCommandInfo.Add(_proxyBidNavigationButton.SetDetachableClickCommand(_viewModel.NavigationButtonCommand));
        }

        /// <summary>
        /// Sets the sale information text, then styles each status placeholder it contains in
        /// medium sans-serif and a colour: suspended in the primary colour, in-progress in the map
        /// marker colour. The two checks are independent, so text containing both placeholders gets
        /// both styled.
        /// </summary>
        private void FormatProxyBidInfoText()
        {
            _proxyBidItemInfo.Text = _viewModel.SaleInformationText;

            if (_proxyBidItemInfo.Text.Contains(_viewModel.BidSuspendedPlaceholder))
            {
                _proxyBidItemInfo.TypefaceSubstring("sans-serif-medium", _viewModel.BidSuspendedPlaceholder);
                _proxyBidItemInfo.ColorSubstring(_viewModel.BidSuspendedPlaceholder, Resource.Color.colorPrimary);
            }

            if (_proxyBidItemInfo.Text.Contains(_viewModel.InProgressPlaceholder))
            {
                _proxyBidItemInfo.TypefaceSubstring("sans-serif-medium", _viewModel.InProgressPlaceholder);
                _proxyBidItemInfo.ColorSubstring(_viewModel.InProgressPlaceholder, Resource.Color.map_marker_color);
            }
        }

        /// <summary>
        /// Only the button command is undone; texts and backgrounds stay until the next Bind.
        /// </summary>
        private void Unbind()
        {
            _eventToCommandInfo.DetachAll();
        }

        /// <summary>
        /// Sets the image from MasterImageUrl when it is a valid URI, fitted inside the view
        /// without cropping and showing no_image while loading; otherwise it shows no_image.
        /// </summary>
        private void LoadImage()
        {
            _proxyBidVehicleImageView.ClipToOutline = true;

            if (_viewModel.MasterImageUrl.IsValidUri())
            {
                Picasso.Get().Load(_viewModel.MasterImageUrl)
                    .Fit()
                    .CenterInside()
                    .Placeholder(Resource.Drawable.no_image)
                    .Into(_proxyBidVehicleImageView);
            }
            else
            {
                // Cancels any earlier request for this recycled view so it cannot replace the
                // placeholder later.
                Picasso.Get().CancelRequest(_proxyBidVehicleImageView);
                _proxyBidVehicleImageView.SetImageResource(Resource.Drawable.no_image);
            }
        }
    }
}
