/*
 * Panel shown after a buy-now lot is won: a vertical, centred layout inflated from
 * view_buy_now_lot_won with a title, subtitle, details message and an OK control. Bind copies the
 * model's texts, links a placeholder in the message to the model's URL, and wires OK to OkCommand
 * after clearing any command an earlier Bind linked. SafeDispose clears that OK command link.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails.Bidding;
using RenleMex.BuyerApp.Droid.Extensions;

namespace RenleMex.BuyerApp.Droid.Views.VehicleDetails.Bidding
{
    public class BuyNowLotWonView : LinearLayout, ISafeDisposable
    {
        private BuyNowWonViewModel _viewModel;
        private TextView _buyNowWonTitleLabel;
        private TextView _buyNowWonSubtitleLabel;
        private TextView _buyNowWonMessageLabel;
        private TextView _buyNowWonOkButton;

        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        public BuyNowLotWonView(Context context) : base(context)
        {
            Initialize();
        }

        public BuyNowLotWonView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public BuyNowLotWonView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        public BuyNowLotWonView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Initialize();
        }

        /// <summary>
        /// Runtime constructor for wrapping an existing Java instance; it does not call Initialize,
        /// so the child-view fields stay unset.
        /// </summary>
        protected BuyNowLotWonView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public void Bind(BuyNowWonViewModel buyNowViewModel)
        {
            _viewModel = buyNowViewModel;

            _buyNowWonTitleLabel.Text = _viewModel.Title;
            _buyNowWonSubtitleLabel.Text = _viewModel.Subtitle;
            _buyNowWonMessageLabel.Text = _viewModel.Details;
            _buyNowWonOkButton.Text = _viewModel.OkButtonText;
            // Runs after Details is assigned to the message label, and receives the placeholder
            // together with the URL it is linked to.
            _buyNowWonMessageLabel.AddLink(_viewModel.RalteMexUrlPlaceholder, _viewModel.RalteMexUrl);

            // Commands
            _eventToCommandInfo.DetachAll();
            // Preceded by DetachAll, so rebinding leaves exactly one OK command attached.
            _eventToCommandInfo.Add(_buyNowWonOkButton.SetDetachableClickCommand(_viewModel.OkCommand));
        }

        public void SafeDispose()
        {
            _eventToCommandInfo.DetachAll();
        }

        private void Initialize()
        {
            Orientation = Orientation.Vertical;
            SetGravity(GravityFlags.CenterHorizontal);

            // The context must be an Activity, since a null cast result would fail here; inflation
            // attaches the layout's children directly to this view.
            View view = (Context as Android.App.Activity).LayoutInflater.Inflate(Resource.Layout.view_buy_now_lot_won, this, true);

            _buyNowWonTitleLabel = view.FindViewById<TextView>(Resource.Id.bid_now_won_title_label);
            _buyNowWonSubtitleLabel = view.FindViewById<TextView>(Resource.Id.bid_now_won_subtitle_label);
            _buyNowWonMessageLabel = view.FindViewById<TextView>(Resource.Id.bid_now_won_message_label);
            _buyNowWonOkButton = view.FindViewById<TextView>(Resource.Id.bid_now_won_ok_button);
        }
    }
}
