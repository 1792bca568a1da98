/*
 * Builds a collection of keyed groups from a flat ObservableCollection by mapping each source item
 * to a key and a destination item. A full rebuild groups every item by key and links each key to
 * its group through Items. Add, Remove and Replace changes are applied item by item through the
 * group extension methods, while Move and Reset trigger a full rebuild. The subscription is an
 * ordinary strong event handler, and SafeDispose detaches it.
 */
using RenleMex.BuyerApp.Core.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace RenleMex.BuyerApp.Core.Collections
{
    public class ObservableGroupCollectionMapper<TSourceItem, TDestinationKey, TDestinationItem> : ISafeDisposable
        where TDestinationKey : IKeyWithObservableItems<TDestinationItem>, IComparable<TDestinationKey>, IEquatable<TDestinationKey>
        where TDestinationItem : IComparable<TDestinationItem>, IEquatable<TDestinationItem>
    {
        private readonly Func<TSourceItem, TDestinationItem> _itemMapper;
        private readonly Func<TSourceItem, TDestinationKey> _keyMapper;
        private readonly ObservableCollection<TSourceItem> _initialElements;

        public ObservableGroupCollectionMapper(ObservableCollection<TSourceItem> initialElements,
            Func<TSourceItem, TDestinationKey> keyMapper, Func<TSourceItem, TDestinationItem> itemMapper)
        {
            _keyMapper = keyMapper;
            _itemMapper = itemMapper;
            _initialElements = initialElements;

            MappedElements = new SmartObservableCollection<ObservableGroupCollection<TDestinationKey, TDestinationItem>>();

            MapItemsViaReset();
            // The subscription starts after the initial mapping, so the first full build does not
            // raise change handling of its own.
            _initialElements.CollectionChanged += OnCollectionChanged;
        }

        public Action<List<ObservableGroupCollection<TDestinationKey, TDestinationItem>>> AfterEntireCollectionMappingDelegate { get; set; }

        public SmartObservableCollection<ObservableGroupCollection<TDestinationKey, TDestinationItem>> MappedElements { get; }

        public void SafeDispose() => _initialElements.CollectionChanged -= OnCollectionChanged;

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (TSourceItem newItem in e.NewItems)
                    {
                        AddItem(newItem);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (TSourceItem oldItem in e.OldItems)
                    {
                        RemoveItem(oldItem);
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    foreach (TSourceItem newItem in e.NewItems)
                    {
                        ReplaceItem(newItem);
                    }
                    break;
                // Move and Reset both fall back to regrouping everything from the current source.
                default:
                    MapItemsViaReset();
                    break;
            }
        }

        private void MapItemsViaReset()
        {
            // GroupBy uses the key's equality, so items with equal mapped keys share one group.
            // Groups keep the order in which each key first appears rather than being sorted.
            List<ObservableGroupCollection<TDestinationKey, TDestinationItem>> newItems = _initialElements
                .GroupBy(item => _keyMapper(item), item => _itemMapper(item))
                .Select(grouping =>
                {
                    var group = new ObservableGroupCollection<TDestinationKey, TDestinationItem>(grouping);
                    TDestinationKey key = grouping.Key;
                    // Each key is given its own group as Items, so the key can reach its live list
                    // of items.
                    key.Items = group;
                    return group;
                })
                .ToList();

            // The delegate receives the mutable list before it is published, so it can reorder or
            // change it.
            AfterEntireCollectionMappingDelegate?.Invoke(newItems);

            MappedElements.Reset(newItems);
        }

        private void AddItem(TSourceItem item)
        {
            TDestinationItem mappedItem = _itemMapper(item);
            TDestinationKey mappedKey = _keyMapper(item);
            // Keys are matched by Equals. A new group is created and linked to the key only when
            // no existing group's key is equal.
            MappedElements.AddElement(mappedItem, group => group.Equals(mappedKey), () =>
            {
                var group = new ObservableGroupCollection<TDestinationKey, TDestinationItem>(mappedKey);
                mappedKey.Items = group;
                return group;
            });
        }

        private void RemoveItem(TSourceItem item)
        {
            TDestinationItem mappedItem = _itemMapper(item);
            // Removes the element from every group holding an equal mapped item, using the
            // destination item's equality.
            MappedElements.RemoveElement(mappedItem);
        }

        private void ReplaceItem(TSourceItem newItem)
        {
            // The new item is mapped again and located by equality. The first group containing an
            // equal element has that element overwritten; if none is found, nothing changes.
            TDestinationItem itemToReplace = _itemMapper(newItem);
            foreach (ObservableGroupCollection<TDestinationKey, TDestinationItem> destinationList in MappedElements)
            {
                int indexInCollection = destinationList.IndexOf(itemToReplace);
                if (indexInCollection != -1)
                {
                    destinationList[indexInCollection] = itemToReplace;
                    // No point continuing to search through the collection once we've found it.

                    return;
                }
            }
        }
    }
}
