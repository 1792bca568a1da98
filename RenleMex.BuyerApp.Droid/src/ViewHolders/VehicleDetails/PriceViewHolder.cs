/*
 * Price list row that shows a price type and value, and tells the vertical item decoration to add
 * space only below the row.
 */
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using Org.Ixretix.Stickyheaders;

namespace RenleMex.BuyerApp.Droid.ViewHolders.VehicleDetails;

public class PriceViewHolder : SectioningAdapter.ItemViewHolder, IVerticalDecoratedViewHolder
{
    private readonly TextView? _priceTypeTextView;
    private readonly TextView? _priceValueTextView;

    public PriceViewHolder(View view)
        : base(view)
    {
        _priceTypeTextView = view.FindViewById<TextView>(Resource.Id.price_type_textview);
        _priceValueTextView = view.FindViewById<TextView>(Resource.Id.price_value_textview);
    }

    /// <summary>
    /// No gap above, so consecutive rows are separated only by each row's bottom spacing.
    /// </summary>
    public int TopSeparatorHeightInPixels => 0;

    public int BottomSeparatorHeightInPixels =>
        ItemView.Resources!.GetDimensionPixelSize(Resource.Dimension.vehicle_details_price_cell_bottom_padding);

    public void Bind(PriceCellViewModel priceCellViewModel)
    {
        _priceTypeTextView!.Text = priceCellViewModel.PriceType;
        _priceValueTextView!.Text = priceCellViewModel.PriceValue;
        // The value's content description carries the view model's accessibility identifier rather
        // than the displayed text.
        _priceValueTextView.ContentDescription = priceCellViewModel.PriceValueAccessibilityIdentifier;
    }
}
