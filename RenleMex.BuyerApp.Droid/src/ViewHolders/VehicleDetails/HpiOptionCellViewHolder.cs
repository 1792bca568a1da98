/*
 * Plain holder, not a RecyclerView one. It inflates an option cell, exposes it as RootView and
 * fills its description and price text from a view model.
 */
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;

namespace RenleMex.BuyerApp.Droid.ViewHolders.VehicleDetails;

public class HpiOptionCellViewHolder
{
    private HpiOptionCellViewModel? _viewModel;

    private readonly TextView? _hpiOptionDescription;
    private readonly TextView? _hpiOptionPrice;

    public HpiOptionCellViewHolder(ViewGroup parent)
    {
        // attachToRoot is false, so the parent's layout params apply, but the caller must add
        // RootView to a container itself.
        RootView = LayoutInflater.From(parent.Context)!.Inflate(Resource.Layout.hpi_option_cell, parent, false);

        _hpiOptionDescription = RootView.FindViewById<TextView>(Resource.Id.hpi_option_description_textview);
        _hpiOptionPrice = RootView.FindViewById<TextView>(Resource.Id.hpi_option_price_textview);
    }

    public View RootView { get; set; }

    public void Bind(HpiOptionCellViewModel viewModel)
    {
        _viewModel = viewModel;

        _hpiOptionDescription!.Text = _viewModel.OptionDescription;
        _hpiOptionPrice!.Text = _viewModel.OptionPrice;
    }
}
