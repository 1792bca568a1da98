/*
 * Keeps MappedElements, a second observable collection, in step with a source
 * WeakObservableCollection by running a mapping function over each source item. The constructor
 * subscribes to the source's weak change event and then fills the destination with a full remap.
 * After that, each Add, Remove, Move, Replace or Reset on the source is replayed on the
 * destination by position or by value. Both lists must keep the same order, because index-based
 * replays assume it. Because the subscription goes through WeakCollectionChanged, the handler is
 * held weakly.
 */
using System;
using System.Collections.Specialized;
using System.Linq;

namespace RenleMex.BuyerApp.Core.Collections
{
    public class ObservableCollectionMapper<TSource, TDestination> where TDestination : IEquatable<TDestination>
    {
        private readonly Func<TSource, TDestination> _mapper;
        private readonly WeakObservableCollection<TSource> _initialElements;

        public ObservableCollectionMapper(WeakObservableCollection<TSource> initialElements, Func<TSource, TDestination> mapper)
        {
            _mapper = mapper;
            _initialElements = initialElements;
            _initialElements.WeakCollectionChanged += OnCollectionChanged;

            MappedElements = new SmartObservableCollection<TDestination>();

            MapItemsViaReset();
        }

        public SmartObservableCollection<TDestination> MappedElements { get; }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    for (var i = 0; i < e.NewItems.Count; i++)
                    {
                        // Each new item lands at NewStartingIndex + i, so three items added at
                        // index 2 go to destination indexes 2, 3 and 4.
                        MappedElements.Insert(e.NewStartingIndex + i, _mapper((TSource)e.NewItems[i]));
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var soourceItem in e.OldItems)
                    {
                        // Removal is by value: the old item is mapped again and the first
                        // destination element equal to it under IEquatable is removed. If the new
                        // mapping is not equal to the earlier one, nothing is removed.
                        MappedElements.Remove(_mapper((TSource)soourceItem));
                    }
                    break;
                case NotifyCollectionChangedAction.Move:
                    for (var i = 0; i < e.OldItems.Count; i++)
                    {
                        int oldIndex = e.OldStartingIndex + i;
                        int newIndex = e.NewStartingIndex + i;
                        // Moves are replayed one position at a time from OldStartingIndex + i to
                        // NewStartingIndex + i.
                        MappedElements.Move(oldIndex, newIndex);
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    for (var i = 0; i < e.OldItems.Count; i++)
                    {
                        var caller = sender as WeakObservableCollection<TSource>;
                        var destinationIndex = e.OldStartingIndex + i;
                        // The replacement is read from the sender at the same index rather than
                        // from e.NewItems, so the sender is expected to be the source
                        // WeakObservableCollection.
                        MappedElements[destinationIndex] = _mapper(caller[destinationIndex]);
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    MapItemsViaReset();
                    break;
            }
        }

        private void MapItemsViaReset()
        {
            // Select is lazy, so the mapping runs inside Reset after the destination has been
            // cleared, and the result raises a single Reset event.
            var newItems = _initialElements.Select(item => _mapper(item));
            MappedElements.Reset(newItems);
        }
    }
}
