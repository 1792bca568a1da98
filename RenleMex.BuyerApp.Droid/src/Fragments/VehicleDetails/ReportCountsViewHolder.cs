/*
 * Fills three coloured count labels (red, amber, green) from a report-items view model. Each label
 * is shown or hidden by its item's ShouldBeDisplayed flag. This is a plain class wrapping an
 * already inflated view, not a RecyclerView holder. The labels are looked up once and reused on
 * every Bind.
 */
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.ViewModels;
using static RenleMex.BuyerApp.Droid.Helpers.BindingConverters;

namespace RenleMex.BuyerApp.Droid.Fragments.VehicleDetails
{
    public class ReportCountsViewHolder
    {
        #region Fields

        TextView _redTextView;
        TextView _amberTextView;
        TextView _greenTextView;

        #endregion Fields

        #region Constructors

        public ReportCountsViewHolder(View view)
        {
            _redTextView = view.FindViewById<TextView>(Resource.Id.report_count_red_text_view)!;
            _amberTextView = view.FindViewById<TextView>(Resource.Id.report_count_amber_text_view)!;
            _greenTextView = view.FindViewById<TextView>(Resource.Id.report_count_green_text_view)!;
        }

        #endregion Constructors

        #region Others

        public void Bind(ReportItemsViewModel viewModel)
        {
            // Text is written even for hidden labels, so a later Bind that only flips the flag
            // shows current text.
            _redTextView.Visibility = VisibilityGoneConverter(viewModel.RedItem.ShouldBeDisplayed);
            _amberTextView.Visibility = VisibilityGoneConverter(viewModel.AmberItem.ShouldBeDisplayed);
            _greenTextView.Visibility = VisibilityGoneConverter(viewModel.GreenItem.ShouldBeDisplayed);

            _redTextView.Text = viewModel.RedItem.Text;
            _amberTextView.Text = viewModel.AmberItem.Text;
            _greenTextView.Text = viewModel.GreenItem.Text;
        }

        #endregion
    }
}
