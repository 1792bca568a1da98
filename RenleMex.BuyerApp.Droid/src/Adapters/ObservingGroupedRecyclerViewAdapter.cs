/*
 * Shows a collection of observable groups in a sectioned RecyclerView. Each group is one section
 * with a header, and an optional footer is drawn as the header of one extra, empty section. The
 * adapter listens for changes to the outer collection and to every group, and turns each change
 * into the matching section or item notification. View holders are created and bound through
 * delegates the caller supplies. Selectable item holders report taps back here, which sets
 * SelectedItem. SafeDispose detaches all listeners and disposes the holders the adapter created.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Android.Views;
using Android.OS;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Helpers;
using Org.Ixretix.Stickyheaders;
using static AndroidX.RecyclerView.Widget.RecyclerView;

namespace RenleMex.BuyerApp.Droid.Adapters
{
    public class ObservingGroupedRecyclerViewAdapter<TKey, TElement> : SectioningAdapter, IItemSelectedListener<TElement>, ISelectable<TElement>, INotifyPropertyChanged, ISafeDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Header view type that marks the footer section. It only has to differ from 0, which
        /// every ordinary header uses.
        /// </summary>
        private const int FooterViewType = 11;
        private ObservableCollection<ObservableGroupCollection<TKey, TElement>> _dataSource = new ObservableCollection<ObservableGroupCollection<TKey, TElement>>();
        /// <summary>
        /// Every header, footer and item holder this adapter has created, kept so SafeDispose can
        /// reach them.
        /// </summary>
        List<RecyclerView.ViewHolder> _viewHolders = new List<RecyclerView.ViewHolder>();
        private Func<ViewGroup, int, HeaderViewHolder> _createFooterDelegate;
        /// <summary>
        /// Set while the adapter is attached. It is used to scroll back to the top when a reset
        /// leaves no groups.
        /// </summary>
        private RecyclerView _owningRecyclerview;
		private TElement _selectedItem;

        public bool ShouldClearSelectionInstantly { get; set; } = true;

		/// <summary>
		/// The default maps every element to item view type 0.
		/// </summary>
		public Func<TElement, int> ItemViewTypeMapping { get; set; } = viewModel => 0;

        public ObservableCollection<ObservableGroupCollection<TKey, TElement>> DataSource
        {
            get
            {
                return _dataSource;
            }
            set
            {
                // Unhooks the old outer collection and each of its groups so they stop driving
                // this adapter.
                if (_dataSource is not null)
                {
                    _dataSource.CollectionChanged -= HandleCollectionChanged;
                    _dataSource.ToList().ForEach(observableCollection => observableCollection.CollectionChanged -= HandleGroupCollectionChanged);
                }

                _dataSource = value;
				if (_dataSource is not null)
				{
					_dataSource.CollectionChanged += HandleCollectionChanged;
					_dataSource.ToList().ForEach(observableCollection => observableCollection.CollectionChanged += HandleGroupCollectionChanged);
					// Only a non-null source triggers a full refresh.
					NotifyAllSectionsDataSetChanged();
				}
			}
        }

		public TElement SelectedItem
		{
			get
			{
				return _selectedItem;
			}
			set
			{
				// Setting the same value again raises nothing.
				if (Equals(_selectedItem, value))
				{
					return;
				}

                _selectedItem = value;
                NotifyPropertyChanged();

				// The selected value is raised first and then cleared at once. Tapping A raises
				// SelectedItem == A and then default. Because the stored value is default again, a
				// second tap on A passes the Equals check and raises A again.
				if (ShouldClearSelectionInstantly)
				{
					_selectedItem = default;
					NotifyPropertyChanged();
				}
			}
		}

		/// <summary>
		/// The header and item delegates are called with no null check, so they must be set before
		/// the list lays out.
		/// </summary>
		public Func<ViewGroup, int, HeaderViewHolder> CreateHeaderDelegate { get; set; }
		public Action<HeaderViewHolder, int, int> BindHeaderDelegate { get; set; }

		public Func<ViewGroup, int, ItemViewHolder> CreateItemDelegate { get; set; }
		public Action<ItemViewHolder, int, int, int> BindItemDelegate { get; set; }

		public Func<ViewGroup, int, HeaderViewHolder> CreateFooterDelegate
        {
            get
            {
                return _createFooterDelegate;
            }
            set
            {
                _createFooterDelegate = value;

                // A new footer delegate can change HasFooter, and so the section count. Every
                // section is refreshed for that reason.
                NotifyAllSectionsDataSetChanged();
            }
        }

        public Action<HeaderViewHolder> BindFooterDelegate { get; set; }

        /// <summary>
        /// A footer needs both delegates. If only one is set, no extra section is added.
        /// </summary>
        public bool HasFooter => CreateFooterDelegate != null && BindFooterDelegate != null;

        /// <summary>
        /// With 3 groups and a footer, sections 0–2 are groups and section 3 is the footer.
        /// </summary>
        public override int NumberOfSections => HasFooter ? _dataSource.Count + 1 : _dataSource.Count;

        public override int GetNumberOfItemsInSection(int sectionIndex)
        {
            // The footer section, at index Count, holds no items and is shown only by its header.
            if (sectionIndex == _dataSource.Count)
            {
                return 0;
            }

            return _dataSource[sectionIndex].Count;
        }

        public override int GetSectionHeaderUserType(int sectionIndex)
        {
            // Any index past the last group is the footer section.
            if (sectionIndex < _dataSource.Count)
            {
                return 0;
            }

            return FooterViewType;
        }

        /// <summary>
        /// Looks up the element at that position and asks ItemViewTypeMapping for its type. A null
        /// mapping yields 0.
        /// </summary>
        public override int GetSectionItemUserType(int sectionIndex, int itemIndex) => ItemViewTypeMapping?.Invoke(_dataSource[sectionIndex][itemIndex]) ?? 0;

        public override void OnAttachedToRecyclerView(RecyclerView recyclerView)
        {
            base.OnAttachedToRecyclerView(recyclerView);
            _owningRecyclerview = recyclerView;
        }

        public override void OnDetachedFromRecyclerView(RecyclerView recyclerView)
        {
            base.OnDetachedFromRecyclerView(recyclerView);
            _owningRecyclerview = null;
        }

        public override HeaderViewHolder OnCreateHeaderViewHolder(ViewGroup parent, int headerUserType)
        {
            HeaderViewHolder viewHolder;

            if (headerUserType == FooterViewType)
            {
                // The footer holder comes from the footer delegate. It is still produced through
                // the header callback, because the footer is a section header.
                viewHolder = CreateFooterDelegate?.Invoke(parent, headerUserType);
            }
            else
            {
                viewHolder = CreateHeaderDelegate(parent, headerUserType);
            }

            _viewHolders.Add(viewHolder);
            return viewHolder;
        }

        public override ItemViewHolder OnCreateItemViewHolder(ViewGroup parent, int itemUserType)
        {
            ItemViewHolder viewHolder = CreateItemDelegate(parent, itemUserType);

            // Holders that can report selection get this adapter as their listener, and their taps
            // reach OnItemSelected.
            if (viewHolder is ISelectableViewHolder<TElement> selectable)
            {
                selectable.ItemSelectedListener = this;
            }
            _viewHolders.Add(viewHolder);
            return viewHolder;
        }

        public override void OnBindItemViewHolder(ItemViewHolder viewHolder, int sectionIndex, int itemIndex, int itemUserType)
        {
            BindItemDelegate(viewHolder, sectionIndex, itemIndex, itemUserType);
        }

        public override void OnBindHeaderViewHolder(HeaderViewHolder viewHolder, int sectionIndex, int headerUserType)
        {
            // The section index, not the passed type, decides whether this header is the footer.
            if (GetSectionHeaderUserType(sectionIndex) == FooterViewType)
            {
                BindFooterDelegate?.Invoke(viewHolder);
            }
            else
            {
                BindHeaderDelegate(viewHolder, sectionIndex, headerUserType);
            }
        }

        public override bool DoesSectionHaveHeader(int sectionIndex)
        {
            // Every section has a header, including the footer section, which needs one to be
            // drawn.
            return true;
        }

        public override bool DoesSectionHaveFooter(int sectionIndex)
        {
            // The library's own footers are never used, because the footer is built as an extra
            // section instead.
            return false;
        }

        public void OnItemSelected(TElement element)
        {
            SelectedItem = element;
        }

        public void SafeDispose()
        {
            // Assigning through the property unhooks the current collection and its groups before
            // the holders are disposed.
            DataSource = new ObservableCollection<ObservableGroupCollection<TKey, TElement>>();
            _viewHolders.ForEach(viewHolder => (viewHolder as ISafeDisposable)?.SafeDispose());
            _viewHolders.Clear();

            _owningRecyclerview = null;
        }

        public override GhostHeaderViewHolder OnCreateGhostHeaderViewHolder(ViewGroup parent)
        {
            // The ghost header is an empty view of width -1 (MATCH_PARENT) and height -2
            // (WRAP_CONTENT).
            return new GhostHeaderViewHolder(new View(parent.Context) {LayoutParameters = new ViewGroup.LayoutParams(-1, -2)});
        }

        private void HandleCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // New groups are subscribed before their sections are announced, so later
                    // changes inside them are forwarded. Inserting 2 groups at index 3 announces
                    // sections 3 and 4.
                    foreach (var observableCollection in e.NewItems)
                    {
                        (observableCollection as ObservableGroupCollection<TKey, TElement>).CollectionChanged += HandleGroupCollectionChanged;
                    }

                    for (int i = 0; i < e.NewItems.Count; i++)
                    {
                        NotifySectionInserted(e.NewStartingIndex + i);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // Removed groups are unsubscribed so they no longer send section updates.
                    foreach (var observableCollection in e.OldItems)
                    {
                        (observableCollection as ObservableGroupCollection<TKey, TElement>).CollectionChanged -= HandleGroupCollectionChanged;
                    }

                    for (int i = 0; i < e.OldItems.Count; i++)
                    {
                        NotifySectionRemoved(e.OldStartingIndex + i);
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // Reset has no list of new groups, so every current group is subscribed again.
                    // Unsubscribing first stops a group from getting the handler twice.
                    DataSource.ToList().ForEach(observableCollection =>
                    {
                        observableCollection.CollectionChanged -= HandleGroupCollectionChanged;
                        observableCollection.CollectionChanged += HandleGroupCollectionChanged;
                    });

                    if (!DataSource.Any())
                    {
                        // When the collection is now empty, the list scrolls back to the top.
                        _owningRecyclerview?.ScrollToPosition(0);
                    }

                    NotifyAllSectionsDataSetChanged();
                    break;
                default:
                    // Move and Replace get the same treatment: every group is subscribed again and
                    // all sections are refreshed.
                    DataSource.ToList().ForEach(observableCollection =>
                    {
                        observableCollection.CollectionChanged -= HandleGroupCollectionChanged;
                        observableCollection.CollectionChanged += HandleGroupCollectionChanged;
                    });

                    NotifyAllSectionsDataSetChanged();
                    break;
            }
        }

        private void HandleGroupCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The section is found by looking up the sending group in DataSource. A group that is
            // no longer there gives -1.
            var section = DataSource.IndexOf(sender as ObservableGroupCollection<TKey, TElement>);

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // An added range becomes one range insert at its starting index within the
                    // section.
                    NotifySectionItemRangeInserted(section, e.NewStartingIndex, e.NewItems.Count);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    for (int i = 0; i < e.OldItems.Count; i++)
                    {
                        NotifySectionItemRemoved(section, e.OldStartingIndex + i);
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    for (int i = 0; i < e.OldItems.Count; i++)
                    {
                        // A Replace reports each old position as changed, starting at
                        // OldStartingIndex.
                        NotifySectionItemChanged(section, e.OldStartingIndex + i);
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    NotifySectionDataSetChanged(section);
                    break;
            }
        }

        /// <summary>
        /// CallerMemberName fills in "SelectedItem" when this is called from that setter.
        /// </summary>
        void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
