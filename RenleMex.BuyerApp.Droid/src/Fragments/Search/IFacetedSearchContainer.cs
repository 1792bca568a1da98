/*
 * One-method contract for a container that can open faceted search.
 */
namespace RenleMex.BuyerApp.Droid.Fragments.Search
{
    public interface IFacetedSearchContainer
    {
        void OpenFacetedSearch();
    }
}
