/*
 * Sticky section header in the vehicle price list; it shows only the price group name from its
 * view model.
 */
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
using Org.Ixretix.Stickyheaders;

namespace RenleMex.BuyerApp.Droid.ViewHolders.VehicleDetails;

public class PriceSectionViewHolder : SectioningAdapter.HeaderViewHolder
{
    private readonly TextView? _priceGroupNameTextView;

    public PriceSectionViewHolder(View view)
        : base(view)
    {
        // The text view is found once here and reused on each Bind.
        _priceGroupNameTextView = view.FindViewById<TextView>(Resource.Id.price_group_textview);
    }

    public void Bind(PriceGroupCellViewModel viewModel)
    {
        _priceGroupNameTextView!.Text = viewModel.GroupName;
    }
}
