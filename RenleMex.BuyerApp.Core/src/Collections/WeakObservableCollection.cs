/*
 * An ObservableCollection that forwards every CollectionChanged event through a WeakEventSource,
 * exposed as WeakCollectionChanged, so subscribers are held only weakly.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Collections.Generic;
using WeakEvent;

namespace RenleMex.BuyerApp.Core.Collections
{
    public class WeakObservableCollection<TElement> : ObservableCollection<TElement>
    {
        public WeakObservableCollection() : base()
        {
            CollectionChanged += RaiseWeakEvent;
        }

        public WeakObservableCollection(IEnumerable<TElement> elements) : base(elements)
        {
            CollectionChanged += RaiseWeakEvent;
        }

        public event EventHandler<NotifyCollectionChangedEventArgs> WeakCollectionChanged
        {
            add => _collectionChangedSource.Subscribe(value);
            remove => _collectionChangedSource.Unsubscribe(value);
        }

        /// <summary>
        /// Field initializers run before either constructor body, so the source exists before any
        /// event can be forwarded.
        /// </summary>
        private WeakEventSource<NotifyCollectionChangedEventArgs> _collectionChangedSource = new WeakEventSource<NotifyCollectionChangedEventArgs>();

        private void RaiseWeakEvent(object sender, NotifyCollectionChangedEventArgs e)
        {
            _collectionChangedSource.Raise(sender, e);
        }
    }
}
