/*
 * Shows the red, amber and green counts of a report items cell from a ReportItemsViewModel. It
 * wraps a view rather than deriving from a RecyclerView view holder and sets up no bindings, so
 * Bind must be called again to show new values.
 */
using Android.Runtime;
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.ViewModels;
using RenleMex.BuyerApp.Droid.Helpers;

namespace RenleMex.BuyerApp.Droid.ViewHolders
{
    public class ReportCountsViewHolder
    {
        private TextView _redTextView;
        private TextView _amberTextView;
        private TextView _greenTextView;

        public ReportCountsViewHolder(View view)
        {
            _redTextView = view.FindViewById<TextView>(Resource.Id.ReportItemsCell_RedText);
            _amberTextView = view.FindViewById<TextView>(Resource.Id.ReportItemsCell_AmberText);
            _greenTextView = view.FindViewById<TextView>(Resource.Id.ReportItemsCell_GreenText);
        }

        public void Bind(ReportItemsViewModel viewModel)
        {
            // Each colour's visibility comes from its ShouldBeDisplayed flag through the
            // converter; the texts below are set even for hidden items.
            _redTextView.Visibility = BindingConverters.VisibilityGoneConverter(viewModel.RedItem.ShouldBeDisplayed);
            _amberTextView.Visibility = BindingConverters.VisibilityGoneConverter(viewModel.AmberItem.ShouldBeDisplayed);
            _greenTextView.Visibility = BindingConverters.VisibilityGoneConverter(viewModel.GreenItem.ShouldBeDisplayed);

            _redTextView.Text = viewModel.RedItem.Text;
            _amberTextView.Text = viewModel.AmberItem.Text;
            _greenTextView.Text = viewModel.GreenItem.Text;
        }
    }
}
