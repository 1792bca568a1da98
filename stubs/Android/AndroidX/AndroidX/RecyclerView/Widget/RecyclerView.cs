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
    /// children. A notification marks the rows it touches; the next layout pass (posted to the
    /// main thread) creates the rows that are new, binds the ones that changed and puts their
    /// views in order. No recycling, measuring or drawing: a holder leaves when its item does,
    /// and a whole change reuses the holders by view type before creating more.
    /// </summary>
    [Register("androidx/recyclerview/widget/RecyclerView", DoNotGenerateAcw = true)]
    public partial class RecyclerView : ViewGroup
    {
        sealed class Row
        {
            public ViewHolder Holder;
            public bool Bound;
        }

        readonly List<Row> rows = new List<Row>();
        readonly List<OnScrollListener> scrollListeners = new List<OnScrollListener>();
        Adapter adapter;
        bool posted, layingOut, wholeChange;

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

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);

        public virtual void SetAdapter(Adapter adapter)
        {
            if (this.adapter != null)
            {
                this.adapter.RecyclerViews.Remove(this);
                this.adapter.OnDetachedFromRecyclerView(this);
            }
            rows.Clear();
            this.adapter = adapter;
            if (adapter != null)
            {
                adapter.RecyclerViews.Add(this);
                adapter.OnAttachedToRecyclerView(this);
            }
            DataSetChanged();
        }

        // Nothing is laid out, animated or drawn here, so the layout manager, item animator and decorations go unused.
        public virtual void SetLayoutManager(LayoutManager layout)
        {
        }

        public virtual void SetItemAnimator(ItemAnimator animator)
        {
        }

        public virtual void AddItemDecoration(ItemDecoration decor)
        {
        }

        public virtual void AddOnScrollListener(OnScrollListener listener) => scrollListeners.Add(listener);

        public virtual ViewHolder GetChildViewHolder(View child) => rows.FirstOrDefault(r => r.Holder?.ItemView == child)?.Holder ??
            throw new Java.Lang.IllegalArgumentException($"View {child} is not a direct child of {this}");

        public virtual ViewHolder FindViewHolderForAdapterPosition(int position) => position >= 0 && position < rows.Count && rows[position].Bound ? rows[position].Holder : null;

        /// <summary>Every row is laid out, so scrolling to a position moves nothing; the scroll listeners hear of it.</summary>
        public virtual void ScrollToPosition(int position) => Scrolled(0, 0);

        public virtual void SmoothScrollToPosition(int position) => Scrolled(0, 0);

        public virtual void ScrollBy(int x, int y) => Scrolled(x, y);

        void Scrolled(int dx, int dy) => scrollListeners.ToList().ForEach(l => l.OnScrolled(this, dx, dy));

        internal void DataSetChanged() => Change(() => wholeChange = true);

        internal void ItemRangeChanged(int start, int count) => Change(() => rows.Skip(start).Take(count).ToList().ForEach(r => r.Bound = false));

        internal void ItemRangeInserted(int start, int count) => Change(() => rows.InsertRange(Math.Min(start, rows.Count), Enumerable.Range(0, count).Select(_ => new Row())));

        internal void ItemRangeRemoved(int start, int count) => Change(() => rows.RemoveRange(Math.Min(start, rows.Count), Math.Max(0, Math.Min(count, rows.Count - start))));

        internal void ItemMoved(int from, int to) => Change(() =>
        {
            var row = rows[from];
            rows.RemoveAt(from);
            rows.Insert(to, row);
        });

        /// <summary>Notes a change to the rows and posts a layout pass; a change told while a pass binds makes the next pass a whole one.</summary>
        void Change(Action note)
        {
            if (layingOut)
                wholeChange = true;
            else
                note();
            if (!posted)
            {
                posted = true;
                Post(LayOut);
            }
        }

        void LayOut()
        {
            if (layingOut || !IsShown)
                return;
            layingOut = true;
            try
            {
                while (posted)
                {
                    posted = false;
                    var count = adapter?.ItemCount ?? 0;
                    if (wholeChange || rows.Count != count)
                    {
                        var pool = rows.Where(r => r.Holder != null).Select(r => r.Holder).ToList();
                        rows.Clear();
                        for (var i = 0; i < count; i++)
                        {
                            var viewType = adapter.GetItemViewType(i);
                            var holder = pool.FirstOrDefault(h => h.ItemViewType == viewType);
                            pool.Remove(holder);
                            rows.Add(new Row { Holder = holder });
                        }
                        wholeChange = false;
                    }
                    for (var i = 0; i < rows.Count; i++)
                    {
                        if (rows[i].Bound)
                            continue;
                        var viewType = adapter.GetItemViewType(i);
                        if (rows[i].Holder?.ItemViewType != viewType)
                            rows[i].Holder = Create(viewType);
                        adapter.OnBindViewHolder(rows[i].Holder, i);
                        rows[i].Bound = true;
                    }
                    PlaceChildren();
                }
            }
            finally
            {
                layingOut = false;
            }
        }

        ViewHolder Create(int viewType)
        {
            var holder = adapter.OnCreateViewHolder(this, viewType);
            holder.ItemViewType = viewType;
            if (holder.ItemView.LayoutParameters is ViewGroup.LayoutParams given && given is not LayoutParams)
                holder.ItemView.LayoutParameters = new LayoutParams(given);
            return holder;
        }

        /// <summary>Makes the children the rows' item views in order, moving as few as it can.</summary>
        void PlaceChildren()
        {
            var views = rows.Select(r => r.Holder.ItemView).ToList();
            for (var i = ChildCount - 1; i >= 0; i--)
                if (!views.Contains(GetChildAt(i)))
                    RemoveViewAt(i);
            for (var i = 0; i < views.Count; i++)
            {
                if (GetChildAt(i) == views[i])
                    continue;
                if (IndexOfChild(views[i]) >= 0)
                    RemoveView(views[i]);
                AddView(views[i], i);
            }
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
            State()
            {
            }
        }

        public abstract partial class ItemDecoration : Java.Lang.Object
        {
            public virtual void GetItemOffsets(Rect outRect, View view, RecyclerView parent, State state)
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
        }
    }
}
