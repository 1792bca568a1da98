// Stand-in for Google.Android.Material.Tabs.TabLayout (see stubs/Android/README.md): each tab is a tappable view holding its text; selecting a tab raises the events.
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;

namespace Google.Android.Material.Tabs
{
    public partial class TabLayout : FrameLayout
    {
        readonly List<Tab> _tabs = new List<Tab>();
        readonly LinearLayout _strip;
        Tab _selected;

        public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _strip = new LinearLayout(context) { Orientation = Orientation.Horizontal };
            AddView(_strip);
        }

        public event EventHandler<TabSelectedEventArgs> TabSelected;

        public Tab NewTab() => new Tab(this);

        public void AddTab(Tab tab, bool setSelected)
        {
            _tabs.Add(tab);
            _strip.AddView(tab.View);
            if (setSelected)
                tab.Select();
        }

        public Tab GetTabAt(int index) => index >= 0 && index < _tabs.Count ? _tabs[index] : null;

        public void RemoveAllTabs()
        {
            _tabs.Clear();
            _strip.RemoveAllViews();
            _selected = null;
        }

        public void SelectTab(Tab tab)
        {
            // A tab selected again raises nothing here, and the old tab raises no unselected
            // event, while Material's TabLayout raises TabReselected and TabUnselected for these.
            if (tab == _selected)
                return;
            if (_selected != null)
                _selected.View.Selected = false;
            _selected = tab;
            if (tab != null)
            {
                tab.View.Selected = true;
                TabSelected?.Invoke(this, new TabSelectedEventArgs(tab));
            }
        }

        // A tab for each page, titled by the adapter (the one set later too); the tabs and the pager follow each other.
        public void SetupWithViewPager(ViewPager viewPager, bool autoRefresh)
        {
            void Populate()
            {
                RemoveAllTabs();
                var adapter = viewPager.Adapter;
                for (var i = 0; i < (adapter?.Count ?? 0); i++)
                    AddTab(NewTab().SetText(adapter.GetPageTitleFormatted(i)), i == viewPager.CurrentItem);
            }
            void Follow()
            {
                Populate();
                // The handler stays on each adapter that is set, and a later call adds more
                // handlers, while the library removes an earlier pager's and adapter's listeners
                // first.
                if (autoRefresh && viewPager.Adapter != null)
                    viewPager.Adapter.Changed += Populate;
            }
            Follow();
            viewPager.AdapterChanged += Follow;
            viewPager.PageSelected += (sender, e) => GetTabAt(e.Position)?.Select();
            TabSelected += (sender, e) => viewPager.SetCurrentItem(e.Tab.Position, true);
        }

        public partial class Tab : Java.Lang.Object
        {
            readonly TabLayout _parent;
            readonly TextView _text;

            internal Tab(TabLayout parent)
            {
                _parent = parent;
                View = new TabView(parent.Context);
                _text = new TextView(parent.Context);
                View.AddView(_text);
                View.Click += (sender, e) => Select();
            }

            public TabView View { get; }

            public int Position => _parent._tabs.IndexOf(this);

            public Tab SetText(Java.Lang.ICharSequence text)
            {
                _text.TextFormatted = text;
                return this;
            }

            // Nothing is drawn, so the icon is not kept.
            public Tab SetIcon(int resId) => this;

            public void Select() => _parent.SelectTab(this);
        }

        public sealed partial class TabView : LinearLayout
        {
            public TabView(Context context) : base(context)
            {
            }
        }

        public partial class TabSelectedEventArgs : EventArgs
        {
            public TabSelectedEventArgs(Tab tab)
            {
                Tab = tab;
            }

            public Tab Tab { get; }
        }
    }
}
