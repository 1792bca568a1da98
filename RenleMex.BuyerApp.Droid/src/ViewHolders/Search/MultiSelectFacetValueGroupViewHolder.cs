/*
 * A sticky section header for grouped facet values. The constructor looks up the group text view
 * once, and each Bind call copies the group view model's name into it when the header is reused.
 */
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.ViewModels.Search;
using Org.Ixretix.Stickyheaders;

namespace RenleMex.BuyerApp.Droid.ViewHolders.Search
{
    public class MultiSelectFacetValueGroupViewHolder : SectioningAdapter.HeaderViewHolder
    {
        private readonly TextView _groupTextView;

        public MultiSelectFacetValueGroupViewHolder(View view) : base(view)
        {
            _groupTextView = view.FindViewById<TextView>(Resource.Id.value_group_text_view);
        }

        public void Bind(FacetValueGroupViewModel viewModel)
        {
            _groupTextView.Text = viewModel.GroupName;
        }
    }
}
