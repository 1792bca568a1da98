/*
 * Shows a single upgrade button whose text and click command come from a BiddingUpgradeViewModel.
 * Bind releases the previous click wiring before attaching the new one, and SafeDispose detaches
 * whatever is left.
 */
using System;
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
    public class BiddingUpgradeView : FrameLayout, ISafeDisposable
    {
        private BiddingUpgradeViewModel _viewModel;
        private Button _biddingUpgradeButton;
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new();

        public BiddingUpgradeView(Context context) : base(context)
        {
            Initialize();
        }

        public BiddingUpgradeView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        /// <summary>
        /// The runtime uses this constructor to wrap an existing Java instance. It skips
        /// Initialize, so _biddingUpgradeButton stays null and Bind would throw on such an
        /// instance.
        /// </summary>
        protected BiddingUpgradeView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public void Bind(BiddingUpgradeViewModel biddingUpgradeViewModel)
        {
            _viewModel = biddingUpgradeViewModel;

            _biddingUpgradeButton.Text = _viewModel.UpgradeButtonText;

            // Releases the wiring from any earlier Bind before the new handle is recorded, so
            // handles do not pile up across rebinds.
            _eventToCommandInfo.DetachAll();
            _eventToCommandInfo.Add(_biddingUpgradeButton.SetDetachableClickCommand(_viewModel.UpgradeCommand));
        }

        public void SafeDispose()
        {
            _eventToCommandInfo.DetachAll();
        }

        private void Initialize()
        {
            // The cast requires an Activity Context. Inflate attaches the layout to this
            // FrameLayout and returns it, so the button lookup searches the inflated children.
            var view = ((Android.App.Activity) Context).LayoutInflater.Inflate(Resource.Layout.view_bidding_upgrade, this, true);

            _biddingUpgradeButton = view.FindViewById<Button>(Resource.Id.biddingUpgradeButton);
        }
    }
}
