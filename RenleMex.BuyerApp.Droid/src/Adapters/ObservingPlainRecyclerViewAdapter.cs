using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Helpers;

namespace RenleMex.BuyerApp.Droid.Adapters
{
    /// <summary>
    /// Flat adapter over DataSource: an optional header row, one row per element, and an optional
    /// footer row. Header and footer show only when both of their delegates are set, and the
    /// header only above elements. The position given to BindViewHolderDelegate is the element's
    /// index in DataSource.
    /// </summary>
    public class ObservingPlainRecyclerViewAdapter<TElement> : RecyclerView.Adapter, IItemSelectedListener<TElement>, ISelectable<TElement>, INotifyPropertyChanged, ISafeDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// View types of the header and footer rows, kept apart from those of ItemViewTypeMapping.
        /// </summary>
        private const int HeaderViewType = int.MinValue;
        private const int FooterViewType = int.MinValue + 1;

        private ObservableCollection<TElement> _dataSource = new ObservableCollection<TElement>();
        private readonly List<RecyclerView.ViewHolder> _viewHolders = new List<RecyclerView.ViewHolder>();
        private Func<ViewGroup, int, RecyclerView.ViewHolder> _createHeaderDelegate;
        private Action<RecyclerView.ViewHolder> _bindHeaderDelegate;
        private Func<ViewGroup, int, RecyclerView.ViewHolder> _createFooterDelegate;
        private Action<RecyclerView.ViewHolder> _bindFooterDelegate;
        private TElement _selectedItem;

        public bool ShouldClearSelectionInstantly { get; set; } = true;

        public Func<TElement, int> ItemViewTypeMapping { get; set; } = viewModel => 0;

        public Func<ViewGroup, int, RecyclerView.ViewHolder> CreateViewHolderDelegate { get; set; }

        public Action<RecyclerView.ViewHolder, TElement, int> BindViewHolderDelegate { get; set; }

        public ObservableCollection<TElement> DataSource
        {
            get => _dataSource;
            set
            {
                if (_dataSource is not null)
                {
                    _dataSource.CollectionChanged -= HandleCollectionChanged;
                }

                _dataSource = value;
                if (_dataSource is not null)
                {
                    _dataSource.CollectionChanged += HandleCollectionChanged;
                }

                NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// As in ObservingGroupedRecyclerViewAdapter: listeners see the tapped item, then (when
        /// ShouldClearSelectionInstantly) default again, so a second tap on it notifies again.
        /// </summary>
        public TElement SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (Equals(_selectedItem, value))
                {
                    return;
                }

                _selectedItem = value;
                NotifyPropertyChanged();

                if (ShouldClearSelectionInstantly)
                {
                    _selectedItem = default;
                    NotifyPropertyChanged();
                }
            }
        }

        // Setting any of the header or footer delegates can add or take away a row.
        public Func<ViewGroup, int, RecyclerView.ViewHolder> CreateHeaderDelegate
        {
            get => _createHeaderDelegate;
            set { _createHeaderDelegate = value; NotifyDataSetChanged(); }
        }

        public Action<RecyclerView.ViewHolder> BindHeaderDelegate
        {
            get => _bindHeaderDelegate;
            set { _bindHeaderDelegate = value; NotifyDataSetChanged(); }
        }

        public Func<ViewGroup, int, RecyclerView.ViewHolder> CreateFooterDelegate
        {
            get => _createFooterDelegate;
            set { _createFooterDelegate = value; NotifyDataSetChanged(); }
        }

        public Action<RecyclerView.ViewHolder> BindFooterDelegate
        {
            get => _bindFooterDelegate;
            set { _bindFooterDelegate = value; NotifyDataSetChanged(); }
        }

        public bool HasHeader => HasHeaderDelegates && _dataSource?.Count > 0;

        public bool HasFooter => CreateFooterDelegate != null && BindFooterDelegate != null;

        private bool HasHeaderDelegates => CreateHeaderDelegate != null && BindHeaderDelegate != null;

        private int HeaderCount => HasHeader ? 1 : 0;

        /// <summary>
        /// For example, 3 elements with a header and a footer give 5 rows.
        /// </summary>
        public override int ItemCount => HeaderCount + (_dataSource?.Count ?? 0) + (HasFooter ? 1 : 0);

        public override int GetItemViewType(int position)
        {
            if (HasHeader && position == 0)
            {
                return HeaderViewType;
            }

            if (HasFooter && position == ItemCount - 1)
            {
                return FooterViewType;
            }

            return ItemViewTypeMapping?.Invoke(_dataSource[position - HeaderCount]) ?? 0;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var viewHolder = viewType == HeaderViewType ? CreateHeaderDelegate(parent, viewType)
                : viewType == FooterViewType ? CreateFooterDelegate(parent, viewType)
                : CreateViewHolderDelegate(parent, viewType);

            // Selectable holders report taps back through OnItemSelected, which sets SelectedItem.
            if (viewHolder is ISelectableViewHolder<TElement> selectable)
            {
                selectable.ItemSelectedListener = this;
            }

            // Kept so SafeDispose can release them.
            _viewHolders.Add(viewHolder);
            return viewHolder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            switch (GetItemViewType(position))
            {
                case HeaderViewType:
                    BindHeaderDelegate(holder);
                    break;
                case FooterViewType:
                    BindFooterDelegate(holder);
                    break;
                default:
                    BindViewHolderDelegate(holder, _dataSource[position - HeaderCount], position - HeaderCount);
                    break;
            }
        }

        public void OnItemSelected(TElement element)
        {
            SelectedItem = element;
        }

        public void SafeDispose()
        {
            // Assigning an empty collection goes through the setter, which unsubscribes first.
            DataSource = new ObservableCollection<TElement>();
            _viewHolders.ForEach(viewHolder => (viewHolder as ISafeDisposable)?.SafeDispose());
            _viewHolders.Clear();
        }

        /// <summary>
        /// Each change of the collection is told to the RecyclerView as the same change of rows,
        /// shifted past the header row.
        /// </summary>
        private void HandleCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The header comes with the first element and goes with the last.
            if (HasHeaderDelegates && (_dataSource.Count == 0 || e.Action == NotifyCollectionChangedAction.Add && _dataSource.Count == e.NewItems.Count))
            {
                NotifyDataSetChanged();
                return;
            }

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    NotifyItemRangeInserted(HeaderCount + e.NewStartingIndex, e.NewItems.Count);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    NotifyItemRangeRemoved(HeaderCount + e.OldStartingIndex, e.OldItems.Count);
                    break;
                case NotifyCollectionChangedAction.Move:
                    NotifyItemMoved(HeaderCount + e.OldStartingIndex, HeaderCount + e.NewStartingIndex);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    NotifyItemRangeChanged(HeaderCount + e.NewStartingIndex, e.NewItems.Count);
                    break;
                default:
                    NotifyDataSetChanged();
                    break;
            }
        }

        void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
