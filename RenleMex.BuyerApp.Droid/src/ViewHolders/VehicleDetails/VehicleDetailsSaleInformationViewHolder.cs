/*
 * Shows a sale information block (section title, sale location and vehicle location, each with a
 * label) in either the vehicle details list or the live sale list, each reaching it through its
 * own Bind overload. Both overloads cast to VehicleDetailsSaleInformationCellViewModel, record
 * which list the cell is in, and fill the five text views through the shared private Bind. That
 * flag drives the separator heights that item decoration reads. SafeDispose and each Bind call
 * Unbind on the same binding list.
 */
using System.Collections.Generic;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.LiveSale;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using GalaSoft.MvvmLight.Helpers;

namespace RenleMex.BuyerApp.Droid.ViewHolders.VehicleDetails
{
    public class VehicleDetailsSaleInformationViewHolder : RecyclerView.ViewHolder, IVehicleDetailsCell, ILiveSaleCell, IVerticalDecoratedViewHolder, ISafeDisposable
    {
        private readonly List<Binding> _bindings = new List<Binding>();

        private Android.Widget.TextView _saleInformationTitle;
        private Android.Widget.TextView _saleLocationTitle;
        private Android.Widget.TextView _saleLocationName;
        private Android.Widget.TextView _vehicleLocationTitle;
        private Android.Widget.TextView _vehicleLocationName;

        /// <summary>
        /// Set by each public Bind; the two separator properties read it, so their values reflect
        /// the list from the most recent bind.
        /// </summary>
        private bool _isDisplayedOnVehicleDetails;
        private VehicleDetailsSaleInformationCellViewModel _viewModel;

        public VehicleDetailsSaleInformationViewHolder(Android.Views.View view) : base(view)
        {
            _saleInformationTitle = view.FindViewById<Android.Widget.TextView>(Resource.Id.VehicleDetailsSaleInformationSaleInformationTitle);
            _saleLocationTitle = view.FindViewById<Android.Widget.TextView>(Resource.Id.VehicleDetailsSaleInformationSaleLocationTitle);
            _saleLocationName = view.FindViewById<Android.Widget.TextView>(Resource.Id.VehicleDetailsSaleInformationSaleLocationName);

            _vehicleLocationTitle = view.FindViewById<Android.Widget.TextView>(Resource.Id.VehicleDetailsSaleInformationVehicleLocationTitle);
            _vehicleLocationName = view.FindViewById<Android.Widget.TextView>(Resource.Id.VehicleDetailsSaleInformationVehicleLocationName);
        }

        /// <summary>
        /// Vehicle details gets the component vertical padding above and below; live sale gets 0
        /// above and the live sale separator height below.
        /// </summary>
        public int TopSeparatorHeightInPixels => _isDisplayedOnVehicleDetails ? ItemView.Resources.GetDimensionPixelSize(Resource.Dimension.vehicle_details_component_vertical_padding) : 0;

        public int BottomSeparatorHeightInPixels => _isDisplayedOnVehicleDetails ? ItemView.Resources.GetDimensionPixelSize(Resource.Dimension.vehicle_details_component_vertical_padding) : ItemView.Resources.GetDimensionPixelSize(Resource.Dimension.live_sale_rx_separator_height);

        public void SafeDispose()
        {
            Unbind();
        }

        public void Bind(IVehicleDetailsCellViewModel viewModel)
        {
            Unbind();

            // Only VehicleDetailsSaleInformationCellViewModel instances are accepted; any other
            // cell view model makes this cast throw InvalidCastException.
            _viewModel = (VehicleDetailsSaleInformationCellViewModel)viewModel;
            _isDisplayedOnVehicleDetails = true;

            Bind();
        }

        public void Bind(ILiveSaleCellViewModel viewModel)
        {
            Unbind();

            // The same cast as the vehicle details overload; only the flag differs, and it
            // switches the separators to live sale sizes.
            _viewModel = (VehicleDetailsSaleInformationCellViewModel)viewModel;
            _isDisplayedOnVehicleDetails = false;

            Bind();
        }

        /// <summary>
        /// Labels and values are all plain text assignments from the stored view model, so a rebind
        /// fully overwrites what a recycled holder showed.
        /// </summary>
        private void Bind()
        {
            _saleInformationTitle.Text = _viewModel.SaleInformationTitle;
            _saleLocationTitle.Text = _viewModel.SaleSectionTitle;
            _vehicleLocationTitle.Text = _viewModel.VehicleLocationTitle;

            _saleLocationName.Text = _viewModel.SaleSection;
            _vehicleLocationName.Text = _viewModel.VehicleLocation;
        }

        private void Unbind()
        {
            _bindings.DetachAll();
        }
    }
}
