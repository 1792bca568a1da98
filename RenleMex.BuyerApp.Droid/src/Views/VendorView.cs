/*
 * Shows a vendor's name and lot count and makes the lot count tappable. Bind stores the view model
 * and detaches the click subscriptions from the previous bind. It then attaches the view model's
 * NavigateToVehicleResultsCommand to the lot count view and copies the two text values into place.
 */
namespace RenleMex.BuyerApp.Droid.Views
{
    using Android.App;
    using Android.Content;
    using Android.Runtime;
    using Android.Util;
    using Android.Widget;
    using RenleMex.BuyerApp.Core.Helpers;
    using RenleMex.BuyerApp.Core.ViewModels.Catalogues;
    using RenleMex.BuyerApp.Droid.Extensions;
    using Java.Interop;
    using System;
    using System.Collections.Generic;

    public class VendorView : RelativeLayout
    {
        private VendorViewModel _viewModel = default!;
        private TextView _vendorNameTextView = default!;
        private TextView _lotCountTextView = default!;

        /// <summary>
        /// Holds the handles returned by SetDetachableClickCommand, so that a later Bind can detach
        /// them before it attaches the new command.
        /// </summary>
        private List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        public VendorView(Context context)
            : base(context)
        {
            Initialize();
        }

        public VendorView(Context context, IAttributeSet attrs)
        : base(context, attrs)
        {
            Initialize();
        }

        protected VendorView(IntPtr javaReference, JniHandleOwnership transfer)
        : base(javaReference, transfer)
        {
        }

        public void Bind(VendorViewModel vendorViewModel)
        {
            _viewModel = vendorViewModel;

            BindViewModel();

            _vendorNameTextView.Text = _viewModel.VendorName;
            _lotCountTextView.Text = _viewModel.LotsAvailable;
        }

        private void BindViewModel()
        {
            // Runs before the add so that the entries from an earlier Bind are detached first,
            // which matters when the view is rebound to another view model.
            UnbindViewModel();

            _eventToCommandInfo.Add(_lotCountTextView.SetDetachableClickCommand(_viewModel.NavigateToVehicleResultsCommand));
        }

        private void UnbindViewModel()
        {
            _eventToCommandInfo.DetachAll();
        }

        private void Initialize()
        {
            // Context must be an Activity, or this cast throws. The layout is inflated straight
            // into this view.
            var inflater = (Activity)Context!;
            var view = inflater.LayoutInflater!.Inflate(Resource.Layout.view_vendors, this, true);

            _vendorNameTextView = view!.FindViewById<TextView>(Resource.Id.view_vendors_name_text_view)!;
            _lotCountTextView = view!.FindViewById<TextView>(Resource.Id.view_vendors_title_text_view)!;
        }
    }
}
