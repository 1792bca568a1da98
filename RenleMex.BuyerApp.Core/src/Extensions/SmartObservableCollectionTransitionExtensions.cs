using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using RenleMex.BuyerApp.Core.Collections;

namespace RenleMex.BuyerApp.Core.Extensions
{
    public static class SmartObservableCollectionTransitionExtensions
    {
        /// <summary>
        /// Brings the collection in line with the list with per-item change events rather than one
        /// clear. Removals run before inserts so insert indexes count only surviving items, and
        /// moves run last because they need every item present. Items are matched by default
        /// equality.
        /// </summary>
        public static async Task ResetWithTransitionEventsAsync<TElement>(this SmartObservableCollection<TElement> collection, IList<TElement> list)
        {
            if (collection.Any())
            {
                //updates existing items in the collection with the given list using Reset event
                collection.UpdateExistingItemsWithResetEvent(list);

                // Only waits when there was something to update; an empty collection goes straight
                // to inserts.
                await AllowReloadToFinishSoDeleteAnimationsAreVisibleAsync();
            }

            //removes items that are deleted
            collection.RemoveItemsNotFoundInNewList(list);

            //inserts new items
            collection.InsertNewItems(list);

            //changes the index of existing items, that have been moved
            collection.MoveItems(list);
        }

        static void UpdateExistingItemsWithResetEvent<TElement>(this SmartObservableCollection<TElement> collection, IList<TElement> list)
        {
            collection.UpdateExistingItemsWithResetEvent(list);
        }

        static void RemoveItemsNotFoundInNewList<TElement>(this SmartObservableCollection<TElement> collection, IList<TElement> list)
        {
            // ToList snapshots the items first, because removing from the collection while Except
            // still enumerates it would throw.
            collection
            .Except(list)
            .ToList()
            .ForEach(element => collection.Remove(element));
        }

        static void InsertNewItems<TElement>(this SmartObservableCollection<TElement> collection, IList<TElement> list)
        {
            list.Except(collection)
                .ToList()
                .ForEach(element =>
                {
                    // Clamped so Insert never gets an index past the end. If the list holds a
                    // duplicate, Except yields it once, so a later item's list index can exceed
                    // the count. For example, list index 2 with 1 item present inserts at 1.
                    int insertTargetIndex = Math.Min(list.IndexOf(element), collection.Count);
                    collection.Insert(insertTargetIndex, element);
                });
        }

        /// <summary>
        /// Works from the last list item to the first. Each step puts one item at its list
        /// position, then recurses on the list without it. The collection must hold every list item
        /// by now, or IndexOf gives -1 and Move throws.
        /// </summary>
        static void MoveItems<TElement>(this ObservableCollection<TElement> collection, IList<TElement> list)
        {
            if (list.Count <= 1)
            {
                return;
            }

            TElement element = list.Last();
            int oldIndex = list.IndexOf(element);
            int newIndex = collection.IndexOf(element);

            if (oldIndex != newIndex)
            {
                collection.Move(newIndex, oldIndex);
            }

            MoveItems(collection, list.Take(list.Count - 1).ToList());
        }

        static async Task AllowReloadToFinishSoDeleteAnimationsAreVisibleAsync()
        {
            //UWP does not correctly animated the removal of items, as the items are not correctly removed immediately by calling collection.Remove()
            //First wait 10 milliseconds, then get rid of items.
            await Task.Delay(TimeSpan.FromMilliseconds(10));
        }
    }
}
