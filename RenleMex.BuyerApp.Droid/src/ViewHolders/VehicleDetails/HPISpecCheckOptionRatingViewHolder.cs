/*
 * Table row that inflates its own rating cell layout and shows a rating text next to its
 * percentage.
 */
using Android.Content;
using Android.Widget;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;

namespace RenleMex.BuyerApp.Droid.ViewHolders.VehicleDetails;

public class HPISpecCheckOptionRatingViewHolder : TableRow
{
    private readonly TextView? _ratingTextView;
    private readonly TextView? _percentageTextView;

    public HPISpecCheckOptionRatingViewHolder(Context context)
        : base(context)
    {
        // Passing this as the root attaches the inflated layout to the row, so the FindViewById
        // calls below search the row itself.
        Inflate(context, Resource.Layout.hpi_spec_check_data_option_rating_cell, this);

        _ratingTextView = FindViewById<TextView>(Resource.Id.hpi_option_rating_textview);
        _percentageTextView = FindViewById<TextView>(Resource.Id.hpi_option_percentage);
    }

    public void Bind(HPISpecCheckOptionRatingCellViewModel viewModel)
    {
        _ratingTextView!.Text = viewModel.Rating;
        _percentageTextView!.Text = viewModel.Percentage;
    }
}
