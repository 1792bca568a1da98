/*
 * Hosts a two-tab search screen made of a ViewPager2, whose pages are child fragments, and a
 * TabLayout linked to it through TabLayoutMediator. TabbedSearchViewModel supplies the tab titles
 * and count. The selected page is reported back to the view model, and the pager adapter is
 * refreshed whenever Tabs changes. A finished facet selection is forwarded to the faceted search
 * page, which is found among this fragment's child fragments.
 */
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;
using AndroidX.ViewPager2.Widget;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Data;
using RenleMex.BuyerApp.Core.ViewModels.Search;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using GalaSoft.MvvmLight.Helpers;
using Google.Android.Material.Tabs;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace RenleMex.BuyerApp.Droid.Fragments.Search
{
    public class TabbedSearchFragment : Fragment, TabLayoutMediator.ITabConfigurationStrategy, IFacetedSearchContainer
    {
        private readonly List<Binding> _bindings = new List<Binding>();
        private TabbedSearchViewModel _viewModel;
        private ViewPager2 _viewPager;

        /// <summary>
        /// The pager adapter looks up the live FacetedSearchFragment page, and the selection is
        /// passed on to that page.
        /// </summary>
        public void OnFacetSelectionFinished(SelectedFacet selectedFacet)
        {
            (_viewPager.Adapter as TabbedSearchPagerAdapter).GetFragment<FacetedSearchFragment>().OnFacetSelectionFinished(selectedFacet);
        }

        /// <summary>
        /// TabLayoutMediator calls this for each tab. The title comes from Tabs at the same
        /// position, and only position 1, the saved searches page, also gets an icon.
        /// </summary>
        public void OnConfigureTab(TabLayout.Tab tab, int position)
        {
            tab.SetText(_viewModel.Tabs[position].ToJavaString());
            if (position == 1)
            {
                tab.SetIcon(Resource.Drawable.icn_cars);
            }
        }

        public void OpenFacetedSearch()
        {
            // Page 0 is the faceted search page, and true animates the switch.
            _viewPager.SetCurrentItem(0, true);
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _viewModel = ViewModelProviders.Of(this).Get(() => DependencyLocator.Current.CreateTabbedSearchViewModel());
            // Unlike SingleSelectFacetFragment, this runs ViewDidLoad on every OnCreate without
            // checking the view model's state.
            _viewModel.ViewDidLoad();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_tabbed_search, container, false);

            _viewPager = view.FindViewById<ViewPager2>(Resource.Id.viewPager);
            // Passing ChildFragmentManager makes the pages children of this fragment, and
            // GetFragment later searches that same manager.
            _viewPager.Adapter = new TabbedSearchPagerAdapter(ChildFragmentManager, _viewModel, Lifecycle);
            var tabLayout = view.FindViewById<TabLayout>(Resource.Id.tabLayout);
            new TabLayoutMediator(tabLayout, _viewPager, this).Attach();

            SetBindings();

            return view;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            _bindings.DetachAll();
        }

        private void SetBindings()
        {
            _viewPager.RegisterOnPageChangeCallback(new TabbedSearchViewPagerOnPageChangedCallback(_viewModel));
            // When Tabs changes, ResetTabs makes the adapter read ItemCount again, which is
            // Tabs.Length.
            _bindings.Add(this.SetBinding(() => _viewModel.Tabs).WhenSourceChanges(ResetTabs));
        }

        private void ResetTabs()
        {
            _viewPager.Adapter.NotifyDataSetChanged();
        }
    }

    public class TabbedSearchViewPagerOnPageChangedCallback : ViewPager2.OnPageChangeCallback
    {
        private TabbedSearchViewModel _viewModel;

        public TabbedSearchViewPagerOnPageChangedCallback(TabbedSearchViewModel viewModel)
        {
            _viewModel = viewModel;
        }

        public override void OnPageSelected(int position)
        {
            // This keeps SelectedIndex equal to the visible page, whether that page was reached by
            // a swipe, a tab tap or OpenFacetedSearch.
            _viewModel.SelectedIndex = position;
        }
    }

    public class TabbedSearchPagerAdapter : AndroidX.ViewPager2.Adapter.FragmentStateAdapter
    {
        private TabbedSearchViewModel _viewModel;
        private AndroidX.Fragment.App.FragmentManager _fragmentManager;

        public TabbedSearchPagerAdapter(AndroidX.Fragment.App.FragmentManager fm, TabbedSearchViewModel viewModel, AndroidX.Lifecycle.Lifecycle lifecycle) : base(fm, lifecycle)
        {
            _viewModel = viewModel;
            _fragmentManager = fm;
        }

        public override int ItemCount => _viewModel.Tabs.Length;

        public override AndroidX.Fragment.App.Fragment CreateFragment(int position)
        {
            // Position 0 is the faceted search page and position 1 is the saved searches page. Any
            // other position returns null.
            switch (position)
            {
                case 0:
                    return FacetedSearchFragment.NewInstance();
                case 1:
                    return SavedSearchesFragment.NewInstance();
                default:
                    return null;
            }
        }

        public T GetFragment<T>() where T : AndroidX.Fragment.App.Fragment
        {
            // Returns the first fragment of type T held by the manager, or null if there is none,
            // for example before that page has been created.
            return _fragmentManager.Fragments.FirstOrDefault(item => item is T) as T;
        }
    }
}
