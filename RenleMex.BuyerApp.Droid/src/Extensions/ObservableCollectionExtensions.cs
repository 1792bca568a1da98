/*
 * Wraps observable collections in the app's observing adapters, so a list can be built from a
 * collection plus delegates that create and bind rows. There are three forms: a plain RecyclerView
 * adapter, a grouped RecyclerView adapter over sections, and a ListView adapter. Each method only
 * sets the adapter's DataSource to the collection, assigns the given delegates and returns the
 * adapter. When those delegates run is decided by the adapter classes themselves.
 */
using System;
using System.Collections.ObjectModel;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Core.Collections;
using static Org.Ixretix.Stickyheaders.SectioningAdapter;

namespace RenleMex.BuyerApp.Droid.Extensions
{
    public static class ObservableCollectionExtensions
    {
#pragma warning disable IDE1006
        /// <summary>
        /// The footer delegates default to null and are passed on unchanged. Whether a footer row
        /// appears then depends on the adapter.
        /// </summary>
        public static ObservingPlainRecyclerViewAdapter<TElement> GetRecyclerViewAdapter<TElement>(
            this ObservableCollection<TElement> self,
            Func<ViewGroup, int, AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder> createViewHolderDelegate,
            Action<AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder, TElement, int> bindViewHolderDelegate,
            Func<ViewGroup, int, AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder> createFooterDelegate = null, 
            Action<AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder> bindFooterDelegate = null)
        {
            var adapter = new ObservingPlainRecyclerViewAdapter<TElement>
            {
                DataSource = self,
                CreateViewHolderDelegate = createViewHolderDelegate,
                BindViewHolderDelegate = bindViewHolderDelegate,
                CreateFooterDelegate = createFooterDelegate,
                BindFooterDelegate = bindFooterDelegate
            };
            return adapter;
        }
        
        /// <summary>
        /// The source is a collection of ObservableGroupCollection sections keyed by TKey. The
        /// header and item delegates must return the sectioning adapter's HeaderViewHolder and
        /// ItemViewHolder types, such as the holders from CreateMessageViewHolder.
        /// </summary>
        public static ObservingGroupedRecyclerViewAdapter<TKey, TElement> GetRecyclerViewAdapter<TKey, TElement>(
            this ObservableCollection<ObservableGroupCollection<TKey, TElement>> list, 
            Func<ViewGroup, int, HeaderViewHolder> createHeaderDelegate, 
            Action<HeaderViewHolder, int, int> bindHeaderDelegate, 
            Func<ViewGroup, int, ItemViewHolder> createItemDelegate, 
            Action<ItemViewHolder, int, int, int> bindItemDelegate)
        {
            var adapter = new ObservingGroupedRecyclerViewAdapter<TKey, TElement>
            {
                DataSource = list, 
                CreateHeaderDelegate = createHeaderDelegate, 
                BindHeaderDelegate = bindHeaderDelegate, 
                CreateItemDelegate = createItemDelegate, 
                BindItemDelegate = bindItemDelegate
            };
            return adapter;
        }
        
        /// <summary>
        /// The ListView variant takes the int before the ViewGroup, the reverse of the RecyclerView
        /// delegates. Its bind delegate receives the element before the holder.
        /// </summary>
        public static ObservingListViewAdapter<TElement> GetListViewAdapter<TElement>(this ObservableCollection<TElement> list, Func<int, ViewGroup, ListItemViewHolder<TElement>> createViewHolderDelegate, Action<TElement, ListItemViewHolder<TElement>> bindViewHolderDelegate)
        {
            var adapter = new ObservingListViewAdapter<TElement>
            {
                DataSource = list, 
                CreateViewHolderDelegate = createViewHolderDelegate, 
                BindViewHolderDelegate = bindViewHolderDelegate
            };
            return adapter;
        }
    }
}
