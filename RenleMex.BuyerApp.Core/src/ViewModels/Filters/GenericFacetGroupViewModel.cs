/*
 * Header of one facet group in a grouped list, carrying only the group's title.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using GalaSoft.MvvmLight;

namespace RenleMex.BuyerApp.Core.ViewModels.Filters
{
    public class GenericFacetGroupViewModel
    {
        public GenericFacetGroupViewModel(string groupName)
        {
            GroupTitle = groupName;
        }

        public string GroupTitle { get; }
    }
}
