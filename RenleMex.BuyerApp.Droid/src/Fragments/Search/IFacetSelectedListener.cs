/*
 * Callback that receives a SelectedFacet when done is pressed.
 */
using RenleMex.BuyerApp.Core.Data;

namespace RenleMex.BuyerApp.Droid.Fragments.Search
{
    public interface IFacetSelectedListener
    {
        void DonePressedWithSelectedFacet(SelectedFacet selectedFacet);
    }
}
