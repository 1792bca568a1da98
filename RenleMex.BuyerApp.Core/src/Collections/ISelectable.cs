/*
 * Gives a type a settable, currently selected element of type TElement.
 */
namespace RenleMex.BuyerApp.Core.Collections
{
    public interface ISelectable<TElement>
    {
        TElement SelectedItem { get; set; }
    }
}
