/*
 * Header holder for a sticky-header sectioning adapter that shows a facet group's title. A null
 * view model sets the text to null, which clears the header.
 */
using Android.Widget;
using RenleMex.BuyerApp.Core.ViewModels.Filters;
using static Org.Ixretix.Stickyheaders.SectioningAdapter;
using View = Android.Views.View;

namespace RenleMex.BuyerApp.Droid.ViewHolders.Claims
{
    public class GenericFacetGroupViewHolder : HeaderViewHolder
    {
        private TextView _facetGroupName;

        public GenericFacetGroupViewHolder(View view) : base(view)
        {
            _facetGroupName = view.FindViewById<TextView>(Resource.Id.item_header);
        }

        public void Bind(GenericFacetGroupViewModel viewModel)
        {
            _facetGroupName.Text = viewModel?.GroupTitle;
        }
    }
}
