/*
 * Shows an ObservableCollection in an Android ListView or similar adapter view. Rows are built and
 * filled through a view holder that is kept in each view's Tag. Any change to the collection
 * refreshes the whole list.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;
using Android.Content;
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.Helpers;

namespace RenleMex.BuyerApp.Droid.Adapters
{
	public class ObservingListViewAdapter<TElement> : BaseAdapter
	{
		private ObservableCollection<TElement> _dataSource;

		/// <summary>
		/// Reads the collection directly, so DataSource must be set before the view asks for a
		/// count.
		/// </summary>
		public override int Count => _dataSource.Count;

		public Func<int, ViewGroup, ListItemViewHolder<TElement>> CreateViewHolderDelegate { get; set; }
		public Action<TElement, ListItemViewHolder<TElement>> BindViewHolderDelegate { get; set; }
		
		public ObservableCollection<TElement> DataSource
		{
			get
			{
				return _dataSource;
			}
			set
			{
				// Detaches the old collection so it no longer refreshes this adapter.
				if (_dataSource is not null)
				{
					_dataSource.CollectionChanged -= HandleCollectionChanged;
				}

				_dataSource = value;
				if (_dataSource is not null)
				{
					_dataSource.CollectionChanged += HandleCollectionChanged;
					NotifyDataSetChanged();
				}
			}
		}

		public override Java.Lang.Object GetItem(int position)
		{
			// No element is exposed here, and every id is 0. Callers reach elements through
			// DataSource by position.
			return null;
		}

		public override long GetItemId(int position)
		{
			return 0;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			ListItemViewHolder<TElement> viewHolder;
			// A new row gets a holder from the delegate, which is stored in the view's Tag. A
			// recycled row gets its holder back from the Tag and is bound again.
			if (convertView is null)
			{
				viewHolder = CreateViewHolderDelegate(position, parent);
				convertView = viewHolder.ItemView;
				convertView.Tag = viewHolder;
			}
			else
			{
				viewHolder = (ListItemViewHolder<TElement>)convertView.Tag;
			}

			viewHolder.Bind(_dataSource[position]);

			return convertView;
		}
		
		private void HandleCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			NotifyDataSetChanged();
		}
	}
}
