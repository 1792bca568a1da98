/*
 * Shows one of two invoice buttons, chosen by whether the OpenInvoiceViewModel says the invoice
 * can be paid. Bind detaches the previous click handle and hides the unused button. It then makes
 * the chosen button visible with the view model's text and wires it to ViewInvoiceCommand.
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
    public class OpenInvoiceView : FrameLayout, ISafeDisposable
    {
        private OpenInvoiceViewModel _viewModel;
        private Button _reviewAndPayButton;
        private Button _viewInvoiceButton;
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new();

        public OpenInvoiceView(Context context) : base(context)
        {
            Initialize();
        }

        public OpenInvoiceView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        /// <summary>
        /// This runtime wrapping constructor does not run Initialize, so both button fields stay
        /// null.
        /// </summary>
        protected OpenInvoiceView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public void Bind(OpenInvoiceViewModel viewInvoiceViewModel)
        {
            _viewModel = viewInvoiceViewModel;

            // Releases the handle wired by an earlier Bind, which may belong to the other button.
            _eventToCommandInfo.DetachAll();

            Button button = new(Context);
            // CanPayInvoice picks which button is shown; the other is hidden.
            if (_viewModel.CanPayInvoice)
            {
                button = _reviewAndPayButton;
                _viewInvoiceButton.Visibility = ViewStates.Gone;
            }
            else
            {
                button = _viewInvoiceButton;
                _reviewAndPayButton.Visibility = ViewStates.Gone;
            }

            // This is set explicitly because an earlier Bind may have hidden the button. For
            // example, a first Bind with CanPayInvoice true sets _viewInvoiceButton to Gone, and a
            // second Bind with false must show it again.
            button.Visibility = ViewStates.Visible;
            button.Text = _viewModel.OpenInvoiceButtonText;

            // Both buttons trigger the same ViewInvoiceCommand; only the button and its label
            // differ.
            _eventToCommandInfo.Add(button.SetDetachableClickCommand(_viewModel.ViewInvoiceCommand));
        }

        public void SafeDispose()
        {
            _eventToCommandInfo.DetachAll();
        }

        private void Initialize()
        {
            var view = ((Android.App.Activity) Context).LayoutInflater.Inflate(Resource.Layout.view_invoice, this, true);
            _reviewAndPayButton = view.FindViewById<Button>(Resource.Id.reviewAndPayButton);
            _viewInvoiceButton = view.FindViewById<Button>(Resource.Id.viewInvoiceButton);
        }
    }
}
