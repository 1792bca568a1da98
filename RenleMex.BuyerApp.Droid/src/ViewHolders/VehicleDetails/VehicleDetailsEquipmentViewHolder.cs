/*
 * Equipment cell shared by the vehicle details and live sale lists. Both Bind overloads cast to
 * the equipment view model and fill a header and an equipment text. The vertical decoration then
 * reads top and bottom spacing that flags on the view model switch on or off.
 */
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.ViewModels.LiveSale;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;

namespace RenleMex.BuyerApp.Droid.ViewHolders.VehicleDetails;

public class VehicleDetailsEquipmentViewHolder : RecyclerView.ViewHolder, IVehicleDetailsCell, IVerticalDecoratedViewHolder,
    ILiveSaleCell
{
    private VehicleDetailsEquipmentCellViewModel? _viewModel;
    private readonly TextView? _headerTextView;
    private readonly TextView? _equipmentTextView;

    public VehicleDetailsEquipmentViewHolder(View view)
        : base(view)
    {
        _headerTextView = view.FindViewById<TextView>(Resource.Id.equipment_header_textview);
        _equipmentTextView = view.FindViewById<TextView>(Resource.Id.equipment_textview);
    }

    /// <summary>
    /// Reads _viewModel, so the decoration must query it only after a Bind. It returns 0 when the
    /// view model turns top padding off.
    /// </summary>
    public int TopSeparatorHeightInPixels
    {
        get
        {
            return _viewModel!.ShouldDisplayTopPadding
                ? ItemView.Resources!.GetDimensionPixelSize(Resource.Dimension.vehicle_details_equipment_cell_top_padding)
                : 0;
        }
    }

    public int BottomSeparatorHeightInPixels
    {
        get
        {
            return _viewModel!.ShouldDisplayBottomPadding
                ? ItemView.Resources!.GetDimensionPixelSize(Resource.Dimension.vehicle_details_equipment_cell_top_padding) // same for top and bottom
                : 0;
        }
    }

    /// <summary>
    /// Throws InvalidCastException if it is given any other cell view model type.
    /// </summary>
    public void Bind(IVehicleDetailsCellViewModel cellViewModel)
    {
        _viewModel = (VehicleDetailsEquipmentCellViewModel)cellViewModel;
        BindViewModel();
    }

    public void Bind(ILiveSaleCellViewModel cellViewModel)
    {
        _viewModel = (VehicleDetailsEquipmentCellViewModel)cellViewModel;
        BindViewModel();
    }

    /// <summary>
    /// Shared by both overloads, so the two list types render identically.
    /// </summary>
    private void BindViewModel()
    {
        _headerTextView!.Text = _viewModel!.HeaderTitle;
        _equipmentTextView!.Text = _viewModel.Equipment;
    }
}
