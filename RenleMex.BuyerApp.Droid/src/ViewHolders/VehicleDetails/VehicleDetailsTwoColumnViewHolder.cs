/*
 * Renders a titled block of rows for the vehicle details, purchase details and live sale lists.
 * Each of the three Bind overloads casts its argument to IVehicleDetailsTwoColumnsCellViewModel
 * and runs the shared BindViewModel. The content LinearLayout is reused across binds: its children
 * are adjusted to the row count, and each child is bound to the row at the same index. Separator
 * heights come from the view model's padding flags, so they can only be read after a Bind.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.ViewModels.LiveSale;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using RenleMex.BuyerApp.Droid.Views;
using RenleMex.BuyerApp.Droid.Views.VehicleDetails;

namespace RenleMex.BuyerApp.Droid.ViewHolders.VehicleDetails
{
    public class VehicleDetailsTwoColumnViewHolder : RecyclerView.ViewHolder, IVehicleDetailsCell, IPurchaseDetailsCell, IVerticalDecoratedViewHolder, ILiveSaleCell
    {
        private IVehicleDetailsTwoColumnsCellViewModel _viewModel;
        private TextView _titleTextView;
        private LinearLayout _contentSection;

        public VehicleDetailsTwoColumnViewHolder(View view) : base(view)
        {
            _titleTextView = view.FindViewById<TextView>(Resource.Id.VehicleDetailsTwoColumnViewHolderHeaderTitle);
            _contentSection = view.FindViewById<LinearLayout>(Resource.Id.VehicleDetailsTwoColumnViewHolderContentSection);
        }

        /// <summary>
        /// The top uses the vehicle details component padding and the bottom uses the live sale
        /// separator height; each is 0 when its flag is false.
        /// </summary>
        public int TopSeparatorHeightInPixels => _viewModel.ShouldDisplayTopPadding ? ItemView.Resources.GetDimensionPixelSize(Resource.Dimension.vehicle_details_component_vertical_padding) : 0;

        public int BottomSeparatorHeightInPixels => _viewModel.ShouldDisplayBottomPadding ? ItemView.Resources.GetDimensionPixelSize(Resource.Dimension.live_sale_rx_separator_height) : 0;

        public void Bind(IVehicleDetailsCellViewModel cellViewModel)
        {
            _viewModel = (IVehicleDetailsTwoColumnsCellViewModel)cellViewModel;
            BindViewModel();
        }

        public void Bind(ILiveSaleCellViewModel cellViewModel)
        {
            _viewModel = (IVehicleDetailsTwoColumnsCellViewModel)cellViewModel;
            BindViewModel();
        }

        public void Bind(IPurchaseDetailsCellViewModel cellViewModel)
        {
            _viewModel = (IVehicleDetailsTwoColumnsCellViewModel)cellViewModel;
            BindViewModel();
        }

        private void BindViewModel()
        {
            _titleTextView.Text = _viewModel.HeaderTitle;

            int rowsCount = _viewModel.Rows.Count;

            // The two helpers adjust the children against rowsCount, with CreateRowView supplying
            // new ones; the loop below needs at least rowsCount children afterwards.
            _contentSection.RemoveViewsIfNeeded(rowsCount);
            _contentSection.AddViewsIfNeeded(rowsCount, CreateRowView);

            // Child i is bound to Rows[i]; a child that is not a VehicleDetailsRowView would turn
            // the as cast into null and throw NullReferenceException.
            for (int i = 0; i < rowsCount; i++)
            {
                (_contentSection.GetChildAt(i) as VehicleDetailsRowView)!.Bind(_viewModel.Rows[i]);
            }
        }

        private View CreateRowView()
        {
            // New rows take the content section's context, so they are created in the same context
            // as the container they join.
            return new VehicleDetailsRowView(_contentSection.Context);
        }
    }
}
