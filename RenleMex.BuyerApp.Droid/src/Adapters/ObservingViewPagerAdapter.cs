/*
 * Adapts an observable collection to a ViewPager, building each page through a caller-supplied
 * factory delegate and binding it to its element. Each page's view is tagged with its holder so
 * IsViewFromObject can match a view to its key, and every page shares one click callback.
 * Collection changes trigger NotifyDataSetChanged. With ShouldRecreateViewsOnDataSetChanged set,
 * existing pages are torn down and rebuilt on each change. Live holders are tracked so SafeDispose
 * can release them, after which InstantiateItem returns null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using AndroidX.ViewPager.Widget;
using Android.Views;
using RenleMex.BuyerApp.Core.Helpers;

namespace RenleMex.BuyerApp.Droid.Adapters
{
    public class ObservingViewPagerAdapter<TElement> : PagerAdapter, ISafeDisposable
    {
        #region Variables

        bool _isDisposed;
        ObservableCollection<TElement> _dataSource = new ObservableCollection<TElement>();
        List<PagerAdapterViewHolder<TElement>> _viewHolders = new List<PagerAdapterViewHolder<TElement>>();

        #endregion

        #region Properties

        public Action ItemClick { get; set; }

        public ObservableCollection<TElement> DataSource
        {
            get => _dataSource;
            // Moves the CollectionChanged subscription from the old collection to the new one and
            // refreshes the pager; assigning null only unsubscribes.
            set
            {
                if (_dataSource != null)
                {
                    _dataSource.CollectionChanged -= HandleCollectionChanged;
                }

                _dataSource = value;

                if (_dataSource != null)
                {
                    _dataSource.CollectionChanged += HandleCollectionChanged;
                    NotifyDataSetChanged();
                }
            }
        }

        public Func<ViewGroup, PagerAdapterViewHolder<TElement>> OnCreateViewHolderDelegate { get; set; }

        public Action<PagerAdapterViewHolder<TElement>> OnDestroyViewHolderDelegate { get; set; }

        public override int Count => DataSource.Count;

        public bool ShouldRecreateViewsOnDataSetChanged { get; set; }

        #endregion

        #region Public methods

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            if (_isDisposed)
            {
                return null;
            }
        

            // OnCreateViewHolderDelegate must be set before the pager requests pages; the holder
            // itself is returned as the page's key object.
            var viewHolder = OnCreateViewHolderDelegate.Invoke(container);
            viewHolder.Bind(_dataSource[position]);

            // This tag is what IsViewFromObject compares by reference against the key returned
            // below.
            viewHolder.ItemView.Tag = viewHolder;
            viewHolder.ItemView.Click += OnItemClick;
            container.AddView(viewHolder.ItemView);

            _viewHolders.Add(viewHolder);

            return viewHolder;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            var viewHolder = (PagerAdapterViewHolder< TElement >) @object;
            viewHolder.ItemView.Click -= OnItemClick;
            container.RemoveView(viewHolder.ItemView);
            OnDestroyViewHolderDelegate?.Invoke(viewHolder);

            // Dropping the holder here keeps SafeDispose from disposing it a second time.
            _viewHolders.Remove(viewHolder);

            (viewHolder as ISafeDisposable)?.SafeDispose();
        }

        public override bool IsViewFromObject(View view, Java.Lang.Object @object) => view.Tag == @object;

        public override int GetItemPosition(Java.Lang.Object @object)
        {
            if (ShouldRecreateViewsOnDataSetChanged)
            {
                // POSITION_NONE makes the ViewPager treat every page as gone after
                // NotifyDataSetChanged, so all pages are destroyed and re-instantiated with fresh
                // bindings.
                return POSITION_NONE;
            }

            return base.GetItemPosition(@object);
        }

        public void SafeDispose()
        {
            _isDisposed = true;
            // Assigning through the property unsubscribes from the old collection, so later
            // changes to it no longer reach this adapter.
            DataSource = new ObservableCollection<TElement>();
            _viewHolders.ForEach(viewHolder =>
            {
                (viewHolder as ISafeDisposable)?.SafeDispose();
            });
            _viewHolders.Clear();
            ItemClick = null;
        }
        #endregion

        #region event Handling
        void HandleCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // If performance becomes an issue it's possible to only call specific notify methods but increased complexity in the code may not be worth the performance benefit
            NotifyDataSetChanged();
        }

        void OnItemClick(object sender, EventArgs e)
        {
            ItemClick?.Invoke();
        }

        #endregion
    }
}
