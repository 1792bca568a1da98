/*
 * Lets a view holder carry a settable listener for its element type.
 */
namespace RenleMex.BuyerApp.Droid.Adapters
{
    public interface ISelectableViewHolder<TElement>
    {
        IItemSelectedListener<TElement> ItemSelectedListener { get; set; }
    }
}
