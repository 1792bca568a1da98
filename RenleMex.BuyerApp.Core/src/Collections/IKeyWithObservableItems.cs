/*
 * Gives a type a settable ObservableCollection of TSource items.
 */
using System.Collections.ObjectModel;

namespace RenleMex.BuyerApp.Core.Collections
{
    public interface IKeyWithObservableItems<TSource>
    {
        ObservableCollection<TSource> Items { get; set; }
    }
}
