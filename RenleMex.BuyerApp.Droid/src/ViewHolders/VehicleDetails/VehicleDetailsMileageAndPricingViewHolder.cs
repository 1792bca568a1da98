/*
 * Mileage and price cell for vehicle details and purchase details. The vehicle details Bind shows
 * the cap price and a tappable all-prices link. The purchase details Bind shows the sold price and
 * hides the link. A layout-change handler stretches a separator to the content height, and
 * SafeDispose detaches the link's click command.
 */
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;

namespace RenleMex.BuyerApp.Droid.ViewHolders.VehicleDetails;

public class VehicleDetailsMileageAndPricingViewHolder : RecyclerView.ViewHolder, IVehicleDetailsCell,
    IPurchaseDetailsCell, IVerticalDecoratedViewHolder, ISafeDisposable
{
    private readonly TextView? _mileageLabelTextView;
    private readonly TextView? _mileageValueTextView;
    private readonly TextView? _mileageWarrantyTextView;
    private readonly TextView? _priceLabelTextView;
    private readonly TextView? _priceValueTextView;
    private readonly TextView? _allPricesLinkTextView;
    private readonly View? _separatorView;
    /// <summary>
    /// Holds each click-command attachment so Unbind can detach it; the vehicle details Bind adds
    /// one entry per new view model.
    /// </summary>
    private readonly List<EventToCommandInfo> _eventToCommandInfo = new();
    private VehicleDetailsMileageAndPricingCellViewModel? _viewModel;

    public VehicleDetailsMileageAndPricingViewHolder(View view)
        : base(view)
    {
        _mileageLabelTextView = view.FindViewById<TextView>(Resource.Id.vehicle_details_mileage_label);
        _mileageValueTextView = view.FindViewById<TextView>(Resource.Id.vehicle_details_mileage_value);
        _mileageWarrantyTextView = view.FindViewById<TextView>(Resource.Id.vehicle_details_mileage_warranty);
        _priceLabelTextView = view.FindViewById<TextView>(Resource.Id.vehicle_details_price_label);
        _priceValueTextView = view.FindViewById<TextView>(Resource.Id.vehicle_details_price_value);
        _allPricesLinkTextView = view.FindViewById<TextView>(Resource.Id.vehicle_details_all_prices);
        _separatorView = view.FindViewById(Resource.Id.vehicle_details_mileage_price_separator);

        view.LayoutChange += ViewLayoutChange;
    }

    /// <summary>
    /// Top and bottom spacing both read the mileage bottom padding dimension, so the row is spaced
    /// equally above and below.
    /// </summary>
    public int TopSeparatorHeightInPixels =>
        ItemView.Resources!.GetDimensionPixelSize(Resource.Dimension.vehicle_details_mileage_bottom_padding);

    public int BottomSeparatorHeightInPixels =>
        ItemView.Resources!.GetDimensionPixelSize(Resource.Dimension.vehicle_details_mileage_bottom_padding);

    public void SafeDispose()
    {
        Unbind();
    }

    public void Bind(IVehicleDetailsCellViewModel cellViewModel)
    {
        // Rebinding the same view model returns early, which avoids detaching and reattaching the
        // click command on repeated binds.
        if (Equals(_viewModel, cellViewModel))
        {
            return;
        }

        // Detaches the previous view model's click command before a new one is attached.
        Unbind();

        _viewModel = (VehicleDetailsMileageAndPricingCellViewModel)cellViewModel;
        _mileageLabelTextView!.Text = _viewModel.MileageLabel;
        _mileageValueTextView!.Text = _viewModel.MileageValue;
        _mileageWarrantyTextView!.Text = _viewModel.MileageWarrantyStatus;
        _priceLabelTextView!.Text = _viewModel.CapPriceLabel;
        _priceValueTextView!.Text = _viewModel.CapPriceValue;
        // Visibility is set back to Visible here because the purchase details Bind sets it to
        // Gone.
        _allPricesLinkTextView!.Visibility = ViewStates.Visible;
        _allPricesLinkTextView.Text = _viewModel.AllPricingButtonLabel;
        _eventToCommandInfo.Add(_allPricesLinkTextView.SetDetachableClickCommand(_viewModel.AllPricesTappedCommand));
    }

    /// <summary>
    /// No click command is attached on this path, matching the hidden link.
    /// </summary>
    public void Bind(IPurchaseDetailsCellViewModel cellViewModel)
    {
        _viewModel = (VehicleDetailsMileageAndPricingCellViewModel)cellViewModel;
        _mileageLabelTextView!.Text = _viewModel.MileageLabel;
        _mileageValueTextView!.Text = _viewModel.MileageValue;
        _mileageWarrantyTextView!.Text = _viewModel.MileageWarrantyStatus;

        _priceLabelTextView!.Text = _viewModel.SoldPriceLabel;
        _priceValueTextView!.Text = _viewModel.BidAmount;

        _allPricesLinkTextView!.Visibility = ViewStates.Gone;
    }

    private void Unbind()
    {
        _eventToCommandInfo.DetachAll();
    }

    private void ViewLayoutChange(object? sender, View.LayoutChangeEventArgs e)
    {
        var view = (View)sender!;

        // The separator gets the view's inner height minus the mileage label. For example, a 200
        // px view with 16 px padding on each side and a 48 px label gives 120.
        var neededHeightForSeparator = view.Height - view.PaddingTop - view.PaddingBottom - _mileageLabelTextView!.Height;
        // Comparing first skips SetHeight when the separator already has the wanted height, such
        // as on later layout passes with unchanged sizes.
        if (neededHeightForSeparator != _separatorView!.LayoutParameters!.Height)
        {
            _separatorView.SetHeight(neededHeightForSeparator);
        }
    }
}
