/*
 * Header for a group of facets in the sectioned list; binding only toggles whether the header's
 * root layout is shown.
 */
using Android.Views;
using Android.Widget;
using static Org.Ixretix.Stickyheaders.SectioningAdapter;
using RenleMex.BuyerApp.Core.ViewModels.Search;

namespace RenleMex.BuyerApp.Droid.ViewHolders.Search
{
    public class FacetGroupViewHolder : HeaderViewHolder
    {
        private readonly TextView _groupTextView;
        private ViewGroup _rootView;

        public FacetGroupViewHolder(View view) : base(view)
        {
            _groupTextView = view.FindViewById<TextView>(Resource.Id.text_facet_group);
            _rootView = view.FindViewById<ViewGroup>(Resource.Id.facet_header_root);
        }
        
        public void Bind(FacetGroupViewModel viewModel)
        {
            // Gone rather than Invisible, so a hidden group header takes no space in the list.
            _rootView.Visibility = viewModel.IsDisplayed ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
