// Stand-in for Google.Android.Material.Tabs.TabLayoutMediator (see stubs/Android/README.md): makes a tab per page through the strategy and keeps tabs and pages in step.
using Android.Runtime;
using AndroidX.ViewPager2.Widget;

namespace Google.Android.Material.Tabs
{
    public sealed partial class TabLayoutMediator : Java.Lang.Object
    {
        readonly TabLayout _tabLayout;
        readonly ViewPager2 _viewPager;
        readonly ITabConfigurationStrategy _strategy;
        bool _attached;

        public TabLayoutMediator(TabLayout tabLayout, ViewPager2 viewPager, ITabConfigurationStrategy tabConfigurationStrategy)
        {
            _tabLayout = tabLayout;
            _viewPager = viewPager;
            _strategy = tabConfigurationStrategy;
        }

        public void Attach()
        {
            if (_attached)
                throw new InvalidOperationException("TabLayoutMediator is already attached");
            if (_viewPager.Adapter == null)
                throw new InvalidOperationException("TabLayoutMediator attached before ViewPager2 has an adapter");
            _attached = true;
            // This stub rebuilds the tabs only when the pager's adapter is replaced; the library's
            // mediator, by default, rebuilds them whenever the adapter's items are inserted,
            // removed or changed.
            _viewPager.AdapterChanged += Populate;
            _viewPager.RegisterOnPageChangeCallback(new PageCallback(_tabLayout));
            _tabLayout.TabSelected += (sender, e) => _viewPager.SetCurrentItem(e.Tab.Position, true);
            Populate();
        }

        void Populate()
        {
            _tabLayout.RemoveAllTabs();
            var count = _viewPager.Adapter?.ItemCount ?? 0;
            for (var i = 0; i < count; i++)
            {
                var tab = _tabLayout.NewTab();
                _strategy.OnConfigureTab(tab, i);
                _tabLayout.AddTab(tab, false);
            }
            if (count > 0)
                _tabLayout.GetTabAt(Math.Min(_viewPager.CurrentItem, count - 1)).Select();
        }

        sealed class PageCallback : ViewPager2.OnPageChangeCallback
        {
            readonly TabLayout _tabLayout;

            internal PageCallback(TabLayout tabLayout)
            {
                _tabLayout = tabLayout;
            }

            public override void OnPageSelected(int position) => _tabLayout.GetTabAt(position)?.Select();
        }

        public partial interface ITabConfigurationStrategy : IJavaObject
        {
            void OnConfigureTab(TabLayout.Tab tab, int position);
        }
    }
}
