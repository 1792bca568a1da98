/*
 * Section header for sort options that copies the group's title into its TextView when bound.
 */
using Android.Views;
using Android.Widget;
using static Org.Ixretix.Stickyheaders.SectioningAdapter;
using RenleMex.BuyerApp.Core.ViewModels.Sundry;

namespace RenleMex.BuyerApp.Droid.ViewHolders.Sundry
{
    public class SundrySortGroupViewHolder : HeaderViewHolder
    {
        private SundryInvoiceSortOptionGroupViewModel _viewModel;
        private readonly TextView _sortGroupTitle;
        
        public SundrySortGroupViewHolder(View view) : base(view)
        {
            _sortGroupTitle = view.FindViewById<TextView>(Resource.Id.sorSortGroupTitle);
        }
        
        public void Bind(SundryInvoiceSortOptionGroupViewModel viewModel)
        {
            _viewModel = viewModel;
            // The title is set once, not bound, so a later change to Title appears only after the
            // next Bind.
            _sortGroupTitle.Text = viewModel.Title;
        }
    }
}
