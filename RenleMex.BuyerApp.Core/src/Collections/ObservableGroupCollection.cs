/*
 * A SmartObservableCollection that also carries a group key, built either empty from a key or
 * filled from a LINQ grouping's elements and key.
 */
using System.Linq;

namespace RenleMex.BuyerApp.Core.Collections
{
    public class ObservableGroupCollection<TKey, TElement> : SmartObservableCollection<TElement>
    {
        public ObservableGroupCollection(TKey key) : base()
        {
            Key = key;
        }

        public ObservableGroupCollection(IGrouping<TKey, TElement> grouping) : base(grouping)
        {
            Key = grouping.Key;
        }

        public TKey Key { get; }
    }
}
