// Stand-in for AndroidX.ViewPager2.Widget.ViewPager2 (see stubs/Android/README.md): shows the current page's fragment, created through the adapter, in a page container of its own; the current page is kept in the view's saved state.
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager2.Adapter;

namespace AndroidX.ViewPager2.Widget
{
    public sealed partial class ViewPager2 : FrameLayout
    {
        readonly Dictionary<long, FrameLayout> _pages = new Dictionary<long, FrameLayout>();
        readonly List<OnPageChangeCallback> _callbacks = new List<OnPageChangeCallback>();
        FragmentStateAdapter _adapter;
        int _currentItem;

        public ViewPager2(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        internal event Action AdapterChanged;

        public FragmentStateAdapter Adapter
        {
            get => _adapter;
            set
            {
                if (_adapter != null)
                    _adapter.Changed -= OnDataSetChanged;
                RemoveAllViews();
                _pages.Clear();
                _adapter = value;
                _currentItem = 0;
                if (_adapter != null)
                {
                    _adapter.Changed += OnDataSetChanged;
                    ShowCurrent();
                }
                AdapterChanged?.Invoke();
            }
        }

        public int CurrentItem
        {
            get => _currentItem;
            set => SetCurrentItem(value, true);
        }

        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (_adapter == null || _adapter.ItemCount <= 0)
                return;
            item = Math.Clamp(item, 0, _adapter.ItemCount - 1);
            if (item == _currentItem)
                return;
            _currentItem = item;
            ShowCurrent();
            foreach (var callback in _callbacks.ToList())
            {
                callback.OnPageScrolled(item, 0f, 0);
                callback.OnPageSelected(item);
            }
        }

        public void RegisterOnPageChangeCallback(OnPageChangeCallback callback) => _callbacks.Add(callback);

        // The page is what the pager keeps of its state, given back to the pager of the fragment's next view.
        internal override object OnSaveInstanceState() => _currentItem;

        internal override void OnRestoreInstanceState(object state) => SetCurrentItem((int)state, false);

        void OnDataSetChanged()
        {
            foreach (var page in _pages.ToList())
                if (!_adapter.ContainsItem(page.Key))
                {
                    var fragment = _adapter.Manager.FindFragmentByTag("f" + page.Key);
                    if (fragment != null)
                        _adapter.Manager.BeginTransaction().Remove(fragment).CommitNowAllowingStateLoss();
                    RemoveView(page.Value);
                    _pages.Remove(page.Key);
                }
            _currentItem = Math.Clamp(_currentItem, 0, Math.Max(0, _adapter.ItemCount - 1));
            ShowCurrent();
            AdapterChanged?.Invoke();
        }

        // The current page's fragment (tag "f" + item id) shows in a page of its own and is the one resumed, as
        // FragmentStateAdapter does; the other pages are gone from view and stay started.
        void ShowCurrent()
        {
            var currentId = _adapter.ItemCount > 0 ? _adapter.GetItemId(_currentItem) : -1;
            foreach (var page in _pages.Where(p => p.Key != currentId))
            {
                page.Value.Visibility = ViewStates.Gone;
                MaxState(page.Key, AndroidX.Fragment.App.Fragment.Started);
            }
            if (currentId < 0)
                return;
            if (_pages.TryGetValue(currentId, out var current))
            {
                current.Visibility = ViewStates.Visible;
                MaxState(currentId, AndroidX.Fragment.App.Fragment.Resumed);
                return;
            }
            current = new FrameLayout(Context) { Id = GenerateViewId() };
            _pages[currentId] = current;
            AddView(current);
            // As FragmentStateAdapter does, the page's fragment is added without a container and its view is put in the page;
            // a fragment the manager still holds for this item (from this pager's earlier view) is the page again.
            var fragment = _adapter.Manager.FindFragmentByTag("f" + currentId);
            if (fragment == null)
            {
                fragment = _adapter.CreateFragment(_currentItem);
                if (fragment == null)
                    return;
                _adapter.Manager.BeginTransaction().Add(fragment, "f" + currentId).CommitNowAllowingStateLoss();
            }
            var container = current;
            fragment.ViewPlacer = view =>
            {
                (view.Parent as ViewGroup)?.RemoveView(view);
                container.AddView(view);
            };
            if (fragment.View != null)
                fragment.ViewPlacer(fragment.View);
            MaxState(currentId, AndroidX.Fragment.App.Fragment.Resumed);
        }

        void MaxState(long itemId, int state)
        {
            var fragment = _adapter.Manager.FindFragmentByTag("f" + itemId);
            if (fragment != null)
                _adapter.Manager.SetMaxState(fragment, state);
        }

        public abstract partial class OnPageChangeCallback : Java.Lang.Object
        {
            public virtual void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
            {
            }

            public virtual void OnPageSelected(int position)
            {
            }
        }
    }
}
