/*
 * Buy-now bar built on a RelativeLayout and inflated from view_buy_now, showing a price label, a
 * price value and a buy button. Bind copies the three texts from the model and links the button to
 * BuyNowCommand after clearing any earlier link; SafeDispose clears that link.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails.Bidding;
using RenleMex.BuyerApp.Droid.Extensions;

namespace RenleMex.BuyerApp.Droid.Views.VehicleDetails.Bidding
{
    public class BuyNowView : RelativeLayout, ISafeDisposable
    {
        private BuyNowViewModel _viewModel;
        private TextView _priceLabel;
        private TextView _priceValueLabel;
        private Button _buyNowButton;

        /// <summary>
        /// Holds the buy button's command link so a later Bind or SafeDispose can detach it.
        /// </summary>
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        public BuyNowView(Context context) : base(context)
        {
            Initialize();
        }
        public BuyNowView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }
        public BuyNowView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }
        public void Bind(BuyNowViewModel buyNowViewModel)
        {
            _viewModel = buyNowViewModel;

            _priceLabel.Text = _viewModel.PriceLabel;
            _priceValueLabel.Text = _viewModel.Price;
            _buyNowButton.Text = _viewModel.BuyNowButtonText;

            // Commands
            _eventToCommandInfo.DetachAll();
            // Only one BuyNowCommand link exists at a time because the list was cleared just
            // before.
            _eventToCommandInfo.Add(_buyNowButton.SetDetachableClickCommand(_viewModel.BuyNowCommand));
        }
        public void SafeDispose()
        {
            _eventToCommandInfo.DetachAll();
        }
        private void Initialize()
        {
            // Needs an Activity context for its LayoutInflater; children inflate straight into
            // this layout.
            View view = (Context as Android.App.Activity).LayoutInflater.Inflate(Resource.Layout.view_buy_now, this, true);
            _buyNowButton = view.FindViewById<Button>(Resource.Id.bid_now_button);
            _priceLabel = view.FindViewById<TextView>(Resource.Id.bid_now_price_label);
            _priceValueLabel = view.FindViewById<TextView>(Resource.Id.bid_now_price_value_label);
        }
    }
}
