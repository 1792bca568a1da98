/*
 * Holds a read-only title for a group of facet entries.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.Filters
{
    public class GenericFacetGroupViewModel
    {
        public GenericFacetGroupViewModel(string groupTitle)
        {
            GroupTitle = groupTitle;
        }

        public string GroupTitle { get; }
    }
}
