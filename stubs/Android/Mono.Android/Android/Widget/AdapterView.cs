// Stand-in for Android.Widget's adapters and AdapterView/ListView: a list shows one row a position from its adapter (see stubs/Android/README.md).
using Android.Content;
using Android.Database;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public partial interface IAdapter : IJavaObject
    {
        int Count { get; }

        Java.Lang.Object GetItem(int position);

        long GetItemId(int position);

        View GetView(int position, View convertView, ViewGroup parent);

        void RegisterDataSetObserver(DataSetObserver observer);

        void UnregisterDataSetObserver(DataSetObserver observer);
    }

    public partial interface IListAdapter : IAdapter
    {
    }

    public abstract partial class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        readonly List<DataSetObserver> _observers = new List<DataSetObserver>();

        protected BaseAdapter()
        {
        }

        public abstract int Count { get; }

        public abstract Java.Lang.Object GetItem(int position);

        public abstract long GetItemId(int position);

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public virtual void RegisterDataSetObserver(DataSetObserver observer) => _observers.Add(observer);

        public virtual void UnregisterDataSetObserver(DataSetObserver observer) => _observers.Remove(observer);

        public virtual void NotifyDataSetChanged()
        {
            foreach (var observer in _observers.ToArray())
                observer.OnChanged();
        }
    }

    public abstract partial class BaseAdapter<T> : BaseAdapter
    {
        protected BaseAdapter()
        {
        }

        public abstract T this[int position] { get; }

        public override Java.Lang.Object GetItem(int position) => this[position] as Java.Lang.Object;
    }

    public abstract partial class AdapterView : ViewGroup
    {
        IOnItemClickListener _itemClickListener;

        protected AdapterView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public IOnItemClickListener OnItemClickListener
        {
            get => _itemClickListener;
            set => _itemClickListener = value;
        }

        /// <summary>A tap on a row: the item-click listener hears of it.</summary>
        public virtual bool PerformItemClick(View view, int position, long id)
        {
            if (_itemClickListener == null)
                return false;
            _itemClickListener.OnItemClick(this, view, position, id);
            return true;
        }

        public partial interface IOnItemClickListener : IJavaObject
        {
            void OnItemClick(AdapterView parent, View view, int position, long id);
        }
    }

    public abstract partial class AdapterView<T> : AdapterView where T : class, IAdapter
    {
        protected AdapterView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public abstract T Adapter { get; set; }
    }

    /// <summary>Holds one row view a position of its adapter, rebuilt when the adapter's data changes; a tap on a row is an item click.</summary>
    public partial class ListView : AdapterView<IListAdapter>
    {
        IListAdapter _adapter;
        readonly RowsObserver _observer;

        public ListView(Context context) : this(context, null)
        {
        }

        public ListView(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public ListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            _observer = new RowsObserver(this);
        }

        public override IListAdapter Adapter
        {
            get => _adapter;
            set
            {
                _adapter?.UnregisterDataSetObserver(_observer);
                _adapter = value;
                _adapter?.RegisterDataSetObserver(_observer);
                FillRows();
            }
        }

        void FillRows()
        {
            var old = Enumerable.Range(0, ChildCount).Select(GetChildAt).ToList();
            RemoveAllViews();
            // Every position gets a row at once, given the row that held that position before as
            // convertView; Android's ListView builds only the rows on screen and recycles them by
            // view type.
            for (var position = 0; position < (_adapter?.Count ?? 0); position++)
            {
                var row = _adapter.GetView(position, position < old.Count ? old[position] : null, this);
                var (p, id) = (position, _adapter.GetItemId(position));
                if (row.Parent is ViewGroup parent)
                    parent.RemoveView(row);
                // A row gets a click listener standing for the item click unless the adapter set
                // one of its own; Android's list handles row taps itself, with no listener set on
                // rows.
                if (row.ClickListener is null or RowClick)
                    row.SetOnClickListener(new RowClick(() => PerformItemClick(row, p, id)));
                AddView(row);
            }
        }

        sealed partial class RowsObserver : DataSetObserver
        {
            readonly ListView _list;

            public RowsObserver(ListView list) => _list = list;

            public override void OnChanged() => _list.FillRows();
        }

        sealed partial class RowClick : Java.Lang.Object, IOnClickListener
        {
            readonly Action _click;

            public RowClick(Action click) => _click = click;

            public void OnClick(View v) => _click();
        }
    }
}
