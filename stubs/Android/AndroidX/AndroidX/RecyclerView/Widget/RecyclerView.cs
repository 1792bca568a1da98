// Stand-in for AndroidX's RecyclerView: one view holder per item, created and bound from the adapter, with their item views as children.
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Java.Interop;

namespace AndroidX.RecyclerView.Widget
{
    /// <summary>
    /// After SetAdapter and each notification it asks the adapter for ItemCount and the item view
    /// types, and keeps one bound view holder per item, in order, whose item views are its
    /// children. No recycling, measuring or drawing: a holder leaves when its item does (or its
    /// view type changes), and a full change reuses the holders by view type before creating more.
    /// </summary>
    [Register("androidx/recyclerview/widget/RecyclerView", DoNotGenerateAcw = true)]
    public partial class RecyclerView : ViewGroup
    {
        readonly List<ViewHolder> holders = new List<ViewHolder>();
        readonly List<ItemDecoration> decorations = new List<ItemDecoration>();
        readonly List<OnScrollListener> scrollListeners = new List<OnScrollListener>();
        Adapter adapter;
        LayoutManager layout;
        ItemAnimator animator = new DefaultItemAnimator();
        bool updating, stale;

        public RecyclerView(Context context) : base(context)
        {
        }

        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public RecyclerView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected RecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual Adapter GetAdapter() => adapter;

        public virtual void SetAdapter(Adapter adapter)
        {
            if (this.adapter != null)
            {
                this.adapter.RecyclerViews.Remove(this);
                this.adapter.OnDetachedFromRecyclerView(this);
            }
            holders.Clear();
            RemoveAllViews();
            this.adapter = adapter;
            if (adapter != null)
            {
                adapter.RecyclerViews.Add(this);
                adapter.OnAttachedToRecyclerView(this);
            }
            DataSetChanged();
        }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);

        public virtual LayoutManager GetLayoutManager() => layout;

        public virtual void SetLayoutManager(LayoutManager layout) => this.layout = layout;

        public virtual ItemAnimator GetItemAnimator() => animator;

        public virtual void SetItemAnimator(ItemAnimator animator) => this.animator = animator;

        public virtual bool HasFixedSize { get; set; }

        public virtual void SetHasFixedSize(bool hasFixedSize) => HasFixedSize = hasFixedSize;

        public virtual int ItemDecorationCount => decorations.Count;

        public virtual void AddItemDecoration(ItemDecoration decor) => decorations.Add(decor);

        public virtual void RemoveItemDecoration(ItemDecoration decor) => decorations.Remove(decor);

        public virtual void AddOnScrollListener(OnScrollListener listener) => scrollListeners.Add(listener);

        public virtual void RemoveOnScrollListener(OnScrollListener listener) => scrollListeners.Remove(listener);

        public virtual void ClearOnScrollListeners() => scrollListeners.Clear();

        public virtual ViewHolder GetChildViewHolder(View child) => holders.FirstOrDefault(h => h.ItemView == child) ??
            throw new Java.Lang.IllegalArgumentException($"View {child} is not a direct child of {this}");

        public virtual int GetChildAdapterPosition(View child) => holders.FindIndex(h => h.ItemView == child);

        public virtual ViewHolder FindViewHolderForAdapterPosition(int position) => position >= 0 && position < holders.Count ? holders[position] : null;

        /// <summary>Every row is laid out, so scrolling to a position moves nothing; the scroll listeners hear of it.</summary>
        public virtual void ScrollToPosition(int position) => Scrolled(0, 0);

        public virtual void SmoothScrollToPosition(int position) => Scrolled(0, 0);

        public virtual void ScrollBy(int x, int y) => Scrolled(x, y);

        void Scrolled(int dx, int dy) => scrollListeners.ToList().ForEach(l => l.OnScrolled(this, dx, dy));

        internal void DataSetChanged() => Update(() =>
        {
            var pool = holders.ToList();
            holders.Clear();
            RemoveAllViews();
            for (int i = 0, count = adapter?.ItemCount ?? 0; i < count; i++)
            {
                var viewType = adapter.GetItemViewType(i);
                var holder = pool.FirstOrDefault(h => h.ItemViewType == viewType);
                pool.Remove(holder);
                Insert(i, holder ?? Create(viewType));
            }
        });

        internal void ItemRangeChanged(int start, int count) => Update(() =>
        {
            for (var i = start; i < start + count && i < holders.Count; i++)
            {
                var viewType = adapter.GetItemViewType(i);
                if (holders[i].ItemViewType == viewType)
                {
                    Bind(holders[i], i);
                    continue;
                }
                Remove(i);
                Insert(i, Create(viewType));
            }
        });

        internal void ItemRangeInserted(int start, int count) => Update(() =>
        {
            for (var i = start; i < start + count; i++)
                Insert(i, Create(adapter.GetItemViewType(i)));
        });

        internal void ItemRangeRemoved(int start, int count) => Update(() =>
        {
            for (var i = 0; i < count && start < holders.Count; i++)
                Remove(start);
        });

        internal void ItemMoved(int from, int to) => Update(() =>
        {
            var holder = holders[from];
            Remove(from);
            Insert(to, holder);
        });

        /// <summary>
        /// Runs a change; one that comes while another runs (from a bind), or that leaves the rows
        /// out of step with the adapter's ItemCount, has all the rows made again.
        /// </summary>
        void Update(Action change)
        {
            if (updating)
            {
                stale = true;
                return;
            }
            updating = true;
            try
            {
                stale = false;
                if (adapter != null)
                    change();
                if (stale || holders.Count != (adapter?.ItemCount ?? 0))
                {
                    holders.Clear();
                    RemoveAllViews();
                    for (int i = 0, count = adapter?.ItemCount ?? 0; i < count; i++)
                        Insert(i, Create(adapter.GetItemViewType(i)));
                }
            }
            finally
            {
                updating = false;
            }
        }

        ViewHolder Create(int viewType)
        {
            var holder = adapter.OnCreateViewHolder(this, viewType);
            holder.ItemViewType = viewType;
            return holder;
        }

        void Insert(int position, ViewHolder holder)
        {
            holders.Insert(position, holder);
            for (var i = position; i < holders.Count; i++)
                holders[i].Position = i;
            if (holder.ItemView.LayoutParameters is ViewGroup.LayoutParams given && given is not LayoutParams)
                holder.ItemView.LayoutParameters = new LayoutParams(given);
            Bind(holder, position);
            AddView(holder.ItemView, position);
        }

        void Bind(ViewHolder holder, int position)
        {
            holder.Position = position;
            adapter.OnBindViewHolder(holder, position);
        }

        void Remove(int position)
        {
            RemoveView(holders[position].ItemView);
            holders[position].Position = -1;
            holders.RemoveAt(position);
            for (var i = position; i < holders.Count; i++)
                holders[i].Position = i;
        }

        [Register("androidx/recyclerview/widget/RecyclerView$LayoutManager", DoNotGenerateAcw = true)]
        public abstract partial class LayoutManager : Java.Lang.Object
        {
            static readonly JniPeerMembers _members = new XAPeerMembers("androidx/recyclerview/widget/RecyclerView$LayoutManager", typeof(LayoutManager));

            public LayoutManager()
            {
            }

            protected LayoutManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public override JniPeerMembers JniPeerMembers => _members;

            protected override IntPtr ThresholdClass => _members.JniPeerType.PeerReference.Handle;

            protected override Type ThresholdType => _members.ManagedPeerType;

            public abstract LayoutParams GenerateDefaultLayoutParams();
        }

        [Register("androidx/recyclerview/widget/RecyclerView$LayoutParams", DoNotGenerateAcw = true)]
        public partial class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
            {
            }

            public LayoutParams(ViewGroup.LayoutParams source) : base(source)
            {
            }
        }

        public sealed partial class State : Java.Lang.Object
        {
        }

        public abstract partial class ItemDecoration : Java.Lang.Object
        {
            public virtual void GetItemOffsets(Rect outRect, View view, RecyclerView parent, State state)
            {
            }

            public virtual void OnDraw(Canvas c, RecyclerView parent, State state)
            {
            }

            public virtual void OnDrawOver(Canvas c, RecyclerView parent, State state)
            {
            }
        }

        public abstract partial class ItemAnimator : Java.Lang.Object
        {
        }

        public abstract partial class OnScrollListener : Java.Lang.Object
        {
            public virtual void OnScrolled(RecyclerView recyclerView, int dx, int dy)
            {
            }

            public virtual void OnScrollStateChanged(RecyclerView recyclerView, int newState)
            {
            }
        }
    }
}
