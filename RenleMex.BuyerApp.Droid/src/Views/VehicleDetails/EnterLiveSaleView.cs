/*
 * Shows the button for entering a live sale, labelled and wired from an EnterLiveSaleViewModel.
 * Bind may run more than once: it detaches the earlier click handle before recording a new one,
 * and SafeDispose detaches whatever is left.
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

namespace RenleMex.BuyerApp.Droid.Views.VehicleDetails
{
    public class EnterLiveSaleView : FrameLayout, ISafeDisposable
    {
        private EnterLiveSaleViewModel _viewModel;
        private Button _enterSaleButton;
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new();

        public EnterLiveSaleView(Context context) : base(context)
        {
            Initialize();
        }

        public EnterLiveSaleView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        /// <summary>
        /// The runtime uses this constructor to wrap an existing Java object. Initialize is not
        /// called, so _enterSaleButton is null for such instances.
        /// </summary>
        protected EnterLiveSaleView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public void Bind(EnterLiveSaleViewModel enterSaleViewModel)
        {
            _viewModel = enterSaleViewModel;

            _enterSaleButton.Text = _viewModel.EnterLiveSaleButtonText;

            // Runs before the new handle is added, so handles from an earlier Bind are released
            // rather than piling up in the list.
            _eventToCommandInfo.DetachAll();
            _eventToCommandInfo.Add(_enterSaleButton.SetDetachableClickCommand(_viewModel.EnterLiveSaleCommand));
        }

        public void SafeDispose()
        {
            _eventToCommandInfo.DetachAll();
        }

        private void Initialize()
        {
            // Context must be an Activity or the cast fails.
            var view = ((Android.App.Activity) Context).LayoutInflater.Inflate(Resource.Layout.view_enter_live_sale, this, true);
            _enterSaleButton = view.FindViewById<Button>(Resource.Id.enterLiveSaleButton);
        }
    }
}
