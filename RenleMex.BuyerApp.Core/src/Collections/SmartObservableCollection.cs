using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace RenleMex.BuyerApp.Core.Collections
{
    /// <summary>
    /// Adds bulk operations that change the underlying items directly and raise a single event at
    /// the end.
    /// </summary>
    public class SmartObservableCollection<TElement> : WeakObservableCollection<TElement>
    {
        public SmartObservableCollection() : base()
        {
        }

        public SmartObservableCollection(IEnumerable<TElement> elements) : base(elements)
        {
        }

        /// <summary>
        ///     This method adds a range of items to the back of this collection
        ///     and raises a Reset event when it's done. The main benefit of having
        ///     this method rather than Add multiple items is that the new items aren't
        ///     rendered one at a time when performing an animation.
        /// </summary>
        public void AddRangeWithResetEvent(IEnumerable<TElement> elements)
        {
            AddItems(elements);

            RaiseResetEvent();
        }

        /// <summary>
        /// Items not already present are skipped; only equal matches are overwritten.
        /// </summary>
        public void UpdateExistingItemsWithResetEvent(IEnumerable<TElement> elements)
        {
            foreach (TElement element in elements)
            {
                // Finds the existing entry by equality, then stores the new instance in its place.
                int indexOfItemToUpdate = Items.IndexOf(element);
                if (indexOfItemToUpdate != -1)
                {
                    Items[indexOfItemToUpdate] = element;
                }
            }

            RaiseResetEvent();
        }

        /// <summary>
        ///     This method replaces all the items in the collection with the elements passed in.
        ///     A single Replace event carrying the old and the new items is raised rather than
        ///     one event per item, which is done to avoid the unoptimised list render.
        /// </summary>
        public void ResetWithReplaceEvent(IEnumerable<TElement> elements)
        {
            var oldItemsList = Items.ToList();
            var newItemsList = elements.ToList();

            Items.Clear();

            AddItems(elements);

            RaisePropertiesChangedEvent();

            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, newItemsList, oldItemsList));
        }

        /// <summary>
        /// An empty input leaves the collection empty and still raises Reset.
        /// </summary>
        public void Reset(IEnumerable<TElement> elements)
        {
            Items.Clear();

            AddRangeWithResetEvent(elements);
        }

        /// <summary>
        /// Writes to Items directly, so no per-item events are raised.
        /// </summary>
        private void AddItems(IEnumerable<TElement> elements)
        {
            foreach (TElement element in elements)
            {
                Items.Add(element);
            }
        }

        private void RaiseResetEvent()
        {
            RaisePropertiesChangedEvent();

            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Bindings need the Count and indexer notifications along with the collection event.
        /// </summary>
        private void RaisePropertiesChangedEvent()
        {
            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
        }
    }
}
