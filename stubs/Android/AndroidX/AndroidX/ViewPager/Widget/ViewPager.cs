// Stand-in for AndroidX.ViewPager.Widget's ViewPager and PagerAdapter (see stubs/Android/README.md): the current page and its neighbours are instantiated; page changes (set or swiped) raise the events.
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace AndroidX.ViewPager.Widget
{
    public partial class ViewPager : FrameLayout
    {
        readonly Dictionary<int, Java.Lang.Object> _items = new Dictionary<int, Java.Lang.Object>();
        PagerAdapter _adapter;
        int _currentItem;

        public ViewPager(Context context) : base(context)
        {
        }

        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected ViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler<PageSelectedEventArgs> PageSelected;

        public event EventHandler<PageScrolledEventArgs> PageScrolled;

        /// <summary>An adapter set (as the adapter-change listeners hear of it).</summary>
        internal event Action AdapterChanged;

        /// <summary>
        /// Fixed at one here, while the library's ViewPager lets SetOffscreenPageLimit change it
        /// and only starts at one.
        /// </summary>
        const int OffscreenPageLimit = 1;

        public PagerAdapter Adapter
        {
            get => _adapter;
            set
            {
                if (_adapter != null)
                {
                    _adapter.Changed -= DataSetChanged;
                    foreach (var item in _items)
                        _adapter.DestroyItem(this, item.Key, item.Value);
                    _items.Clear();
                }
                _adapter = value;
                _currentItem = 0;
                if (_adapter != null)
                {
                    _adapter.Changed += DataSetChanged;
                    Populate(false);
                }
                AdapterChanged?.Invoke();
            }
        }

        public int CurrentItem
        {
            get => _currentItem;
            set => SetCurrentItem(value, false);
        }

        /// <summary>
        /// The smoothScroll flag is ignored here: the page changes at once, while the library's
        /// ViewPager can animate the scroll.
        /// </summary>
        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (_adapter == null || _adapter.Count <= 0)
                return;
            item = Math.Clamp(item, 0, _adapter.Count - 1);
            if (item == _currentItem && _items.Count > 0)
                return;
            _currentItem = item;
            Populate(false);
            PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
            // These PageScrolledEventArgs carry no position or offset, unlike the library's, and
            // are raised once per change rather than along a scroll.
            PageScrolled?.Invoke(this, new PageScrolledEventArgs());
        }

        // A finger dragged sideways past the touch slop turns the page, a page a drag: the pager takes the drag from its pages.
        float TouchSlop => ViewConfiguration.Get(Context).ScaledTouchSlop;
        float _downX, _downY;

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            if (ev.ActionMasked == MotionEventActions.Down)
                (_downX, _downY) = (ev.GetX(), ev.GetY());
            return ev.ActionMasked == MotionEventActions.Move && Math.Abs(ev.GetX() - _downX) > TouchSlop && Math.Abs(ev.GetX() - _downX) > Math.Abs(ev.GetY() - _downY);
        }

        /// <summary>
        /// Unlike the library's ViewPager, the page does not follow the finger and fling velocity
        /// is not used: on release, a drag past the touch slop moves exactly one page.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent ev)
        {
            if (_adapter == null || _adapter.Count == 0)
                return false;
            var dx = ev.GetX() - _downX;
            if (ev.ActionMasked == MotionEventActions.Down)
                (_downX, _downY) = (ev.GetX(), ev.GetY());
            else if (ev.ActionMasked == MotionEventActions.Up && Math.Abs(dx) > TouchSlop)
                SetCurrentItem(_currentItem + (dx < 0 ? 1 : -1), true);
            return true;
        }

        void DataSetChanged() => Populate(true);

        // Keeps the pages within OffscreenPageLimit of the current one; after a data set change, the adapter says which pages are still there.
        void Populate(bool dataSetChanged)
        {
            var count = _adapter?.Count ?? 0;
            if (_currentItem >= count)
                _currentItem = Math.Max(0, count - 1);
            foreach (var item in _items.ToList())
            {
                var position = dataSetChanged ? _adapter.GetItemPosition(item.Value) : PagerAdapter.POSITION_UNCHANGED;
                if (position == PagerAdapter.POSITION_UNCHANGED && item.Key < count && Math.Abs(item.Key - _currentItem) <= OffscreenPageLimit)
                    continue;
                _items.Remove(item.Key);
                _adapter.DestroyItem(this, item.Key, item.Value);
            }
            for (var position = Math.Max(0, _currentItem - OffscreenPageLimit); position < Math.Min(count, _currentItem + OffscreenPageLimit + 1); position++)
                if (!_items.ContainsKey(position))
                {
                    var item = _adapter.InstantiateItem(this, position);
                    if (item != null)
                        _items[position] = item;
                }
            for (var i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);
                var current = _items.TryGetValue(_currentItem, out var item) && _adapter.IsViewFromObject(child, item);
                // Only the current page's view is shown and all other children are Gone, while the
                // library's ViewPager lays the kept pages out side by side.
                child.Visibility = current ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        public partial class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position)
            {
                Position = position;
            }

            public int Position { get; }
        }

        public partial class PageScrolledEventArgs : EventArgs
        {
        }
    }

    public abstract partial class PagerAdapter : Java.Lang.Object
    {
        internal const int POSITION_UNCHANGED = -1;
        public const int POSITION_NONE = -2;

        protected PagerAdapter()
        {
        }

        internal event Action Changed;

        public abstract int Count { get; }

        public abstract bool IsViewFromObject(View view, Java.Lang.Object @object);

        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => throw new NotSupportedException("Required method InstantiateItem was not overridden");

        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) => throw new NotSupportedException("Required method DestroyItem was not overridden");

        public virtual int GetItemPosition(Java.Lang.Object @object) => POSITION_UNCHANGED;

        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;

        public virtual void NotifyDataSetChanged() => Changed?.Invoke();
    }
}
