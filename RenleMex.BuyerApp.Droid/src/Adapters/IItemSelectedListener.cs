/*
 * Generic callback that hands one chosen element of type TElement to a listener.
 */
namespace RenleMex.BuyerApp.Droid.Adapters
{
    public interface IItemSelectedListener<TElement>
    {
        void OnItemSelected(TElement element);
    }
}
