/*
 * Renders one purchased vehicle card: an image loaded with Picasso, registration, description,
 * sale information, price, an invoice type badge and an optional view-invoice button wired to a
 * command. Bind detaches the previous button command link, stores the new view model and fills
 * every view. SafeDispose cancels any pending image request, clears the bitmap and detaches the
 * command, so the holder keeps no image or command from the old item. Tapping the card goes to
 * ItemSelectedListener, while the invoice button runs ViewInvoiceCommand; the two paths are
 * separate.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using BindingConverters = RenleMex.BuyerApp.Droid.Helpers.BindingConverters;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using GalaSoft.MvvmLight.Helpers;
using Square.Picasso;

namespace RenleMex.BuyerApp.Droid.ViewHolders.RalteMex
{
    public class PurchaseCellViewHolder : RecyclerView.ViewHolder, ISelectableViewHolder<PurchaseCellViewModel>, IVerticalDecoratedViewHolder, ISafeDisposable
    {
        private PurchaseCellViewModel _viewModel;

        private CardView _cardView;
        private ImageView _purchasedVehicleImageView;
        private TextView _registrationNumberTextView;
        private TextView _purchaseInfoTextView;
        private TextView _purchaseDescriptionTextView;
        private TextView _purchasePriceTextView;
        private TextView _purchaseInvoiceTypeTextView;
        private TextView _viewInvoiceButton;
        private Context _context;

        private readonly List<Binding> _bindings = new List<Binding>();
        /// <summary>
        /// Links from the invoice button's click to a command; Unbind detaches them so a recycled
        /// card never runs a previous item's command.
        /// </summary>
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        public PurchaseCellViewHolder(View view) : base(view)
        {
            _cardView = view.FindViewById<CardView>(Resource.Id.RalteMexPurchaseCellCardView);
            _purchasedVehicleImageView = view.FindViewById<ImageView>(Resource.Id.RalteMexPurchaseCellVehicleImage);
            _registrationNumberTextView = view.FindViewById<TextView>(Resource.Id.RalteMexPurchaseCellRegistrationNumber);
            _purchaseInfoTextView = view.FindViewById<TextView>(Resource.Id.RalteMexPurchaseCellInfo);
            _purchaseDescriptionTextView = view.FindViewById<TextView>(Resource.Id.RalteMexPurchaseCellDescription);
            _purchasePriceTextView = view.FindViewById<TextView>(Resource.Id.RalteMexPurchaseCellPrice);
            _purchaseInvoiceTypeTextView = view.FindViewById<TextView>(Resource.Id.RalteMexPurchaseCellInvoiceTypeBadge);
            _viewInvoiceButton = view.FindViewById<TextView>(Resource.Id.RalteMexPurchaseCellViewInvoiceButton);

            _cardView.Click += ItemSelected;
            _context = view.Context;
        }

        public IItemSelectedListener<PurchaseCellViewModel> ItemSelectedListener { get; set; }

        public int TopSeparatorHeightInPixels => 0;

        /// <summary>
        /// Only a bottom gap is reported, the live sale separator height; the top is 0, so
        /// consecutive cards are separated by one gap.
        /// </summary>
        public int BottomSeparatorHeightInPixels => ItemView.Resources.GetDimensionPixelSize(Resource.Dimension.live_sale_rx_separator_height);

        private Context Context => ItemView.Context;

        public void Bind(PurchaseCellViewModel viewModel)
        {
            // Without this, each rebind would add another click link and one tap would run the
            // commands of several earlier items.
            Unbind();

            _viewModel = viewModel;

            Bind();
        }

        public void SafeDispose()
        {
            // Cancelling before clearing the bitmap keeps a download still in flight from landing
            // in the view after it is emptied.
            Picasso.Get().CancelRequest(_purchasedVehicleImageView);
            _purchasedVehicleImageView.SetImageBitmap(null);
            
            Unbind();
        }

        private void Bind()
        {
            LoadImage();
            _registrationNumberTextView.Text = _viewModel.RegistrationNumber;
            _purchaseDescriptionTextView.Text = _viewModel.Description;
            _purchaseInfoTextView.Text = _viewModel.SaleInformation;
            _purchasePriceTextView.Text = _viewModel.PurchasePrice;
            // Visibility and text are assigned on every bind, so neither carries over from the
            // item this holder showed before.
            _viewInvoiceButton.Visibility = BindingConverters.VisibilityGoneConverter(_viewModel.ShouldDisplayViewInvoiceButton);
            _viewInvoiceButton.Text = _viewModel.ViewInvoiceButtonText;

            _purchaseInvoiceTypeTextView.Text = _viewModel.InvoiceTypeText;
            // The badge background and text color both come from InvoiceTypeVM with the item's
            // context, so the badge style follows the invoice type.
            _purchaseInvoiceTypeTextView.Background = _viewModel.InvoiceTypeVM.GetBackground(ItemView.Context);
            _purchaseInvoiceTypeTextView.SetTextColor(_viewModel.InvoiceTypeVM.GetTextColor(ItemView.Context));

            // SetDetachableClickCommand returns the link stored here, which Unbind and SafeDispose
            // detach.
            _eventToCommandInfo.Add(_viewInvoiceButton.SetDetachableClickCommand(_viewModel.ViewInvoiceCommand));
        }

        private void Unbind()
        {
            _eventToCommandInfo.DetachAll();
        }

        private void LoadImage()
        {
            // Clips the image to the view's outline, so the picture follows the shape of the
            // view's background.
            _purchasedVehicleImageView.ClipToOutline = true;
            
            // Only URLs passing IsValidUri are requested; Fit scales to the view's size,
            // CenterInside keeps the whole image visible, and the placeholder shows while loading.
            if (_viewModel.MasterImageUrl.IsValidUri())
            {
                Picasso.Get().Load(_viewModel.MasterImageUrl).Fit().CenterInside().Placeholder(Resource.Drawable.placeholder).Into(_purchasedVehicleImageView);
            }
            else
            {
                // Cancels the request a previous item started on this view, so a slow download
                // cannot replace the placeholder afterwards.
                Picasso.Get().CancelRequest(_purchasedVehicleImageView);
                _purchasedVehicleImageView.SetImageResource(Resource.Drawable.placeholder);
            }
        }

        private void ItemSelected(object sender, EventArgs e)
        {
            ItemSelectedListener.OnItemSelected(_viewModel);
        }
    }
}
