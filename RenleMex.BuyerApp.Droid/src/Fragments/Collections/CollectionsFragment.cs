/*
 * Hosts the collections screen. A ViewAnimator switches between the loading, error and content
 * children as the view model's ViewState flags change. The content is a ViewPager2 of tabs whose
 * labels come from ViewModel.Tabs through TabLayoutMediator. The view model is obtained in
 * OnCreate, before OnCreateView builds the pager and the bindings. The fragment acts as the view
 * model's navigation service only between OnStart and OnStop, and a page-change callback writes
 * the selected tab back as CollectionsType.
 */
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.ViewPager2.Adapter;
using AndroidX.ViewPager2.Widget;
using Google.Android.Material.Tabs;
using GalaSoft.MvvmLight.Helpers;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Collections;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using RenleMex.BuyerApp.Droid.Views;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace RenleMex.BuyerApp.Droid.Fragments.Collections
{
    public class CollectionsFragment : NavigationChildFragment, TabLayoutMediator.ITabConfigurationStrategy, Core.ViewModels.Collections.CollectionsViewModel.INavigationService
    {
        /// <summary>
        /// Assigned once in OnCreate; every view setup below depends on it.
        /// </summary>
        public CollectionsViewModel ViewModel { get; private set; }

        /// <summary>
        /// Stores the bindings so they are not collected while the fragment is alive.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        private ViewAnimator _viewAnimator;
        private LoadingView _loadingView;
        private ErrorView _errorView;
        private ViewPager2 _viewPager;

        public static CollectionsFragment NewInstance() => new CollectionsFragment();

        /// <summary>
        /// Builds a mailto URI from CasErrorEmail. ActionSendto matches only apps that handle mail.
        /// When no app can resolve the intent, the call returns without starting anything.
        /// </summary>
        public void NavigateToEmail()
        {
            var intent = new Intent(Intent.ActionSendto, Android.Net.Uri.Parse($"mailto:{ViewModel.CasErrorEmail}"));
            if (Activity.CanResolveActivity(intent))
            {
                Activity.StartActivity(intent);
            }
        }

        /// <summary>
        /// TabLayoutMediator calls this once per tab. Tabs also sets the pager's ItemCount, so the
        /// position always indexes a valid entry.
        /// </summary>
        public void OnConfigureTab(TabLayout.Tab tab, int position)
        {
            tab.SetText(ViewModel.Tabs[position].ToJavaString());
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // ViewModelProviders keeps the view model scoped to this fragment across configuration
            // changes, so the factory runs only when no instance exists. ViewDidLoad still runs on
            // every OnCreate, including when a kept view model is reused.
            ViewModel = ViewModelProviders.Of(this).Get(DependencyLocator.Current.CreateCollectionsViewModel);
            ViewModel.ViewDidLoad();
        }

        public override void OnStart()
        {
            base.OnStart();
            // Registered only while the fragment is started, so the view model holds no reference
            // to a stopped fragment.
            ViewModel.NavigationService = this;
        }

        public override void OnStop()
        {
            base.OnStop();
            ViewModel.NavigationService = null;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_collections, container, false);

            // Takes the layout's root view as the ViewAnimator, whose children are the loading,
            // error and content views.
            _viewAnimator = view as ViewAnimator;

            _viewPager = view.FindViewById<ViewPager2>(Resource.Id.viewpager_collections);
            // Uses ChildFragmentManager and this fragment's Lifecycle, so the tab fragments are
            // nested under this fragment and follow its lifecycle.
            _viewPager.Adapter = new TabbedCollectionsPagerAdapter(ChildFragmentManager, ViewModel, Lifecycle);

            _loadingView = view.FindViewById<LoadingView>(Resource.Id.collections_loading);
            _errorView = view.FindViewById<ErrorView>(Resource.Id.view_error);

            var tabLayout = view.FindViewById<TabLayout>(Resource.Id.tabs_collection);
            // The adapter is set first because TabLayoutMediator requires the pager to have an
            // adapter when Attach is called.
            var tabLayoutMediator = new TabLayoutMediator(tabLayout, _viewPager, this);
            tabLayoutMediator.Attach();

            SetBindings();

            return view;
        }

        private void SetBindings()
        {
            // The title and loading text are copied once.
            Title = ViewModel.Title;
            _loadingView.Title = ViewModel.LoadingText;

            // Each handler acts only when its flag turns true and ignores false. The child that is
            // shown therefore stays until another flag becomes true.
            _bindings.Add(this.SetBinding(() => ViewModel.ViewState.Loading).WhenSourceChanges(HandleLoadingVisibilityChanged));
            _bindings.Add(this.SetBinding(() => ViewModel.ViewState.Error).WhenSourceChanges(HandleErrorVisibilityChanged));
            _bindings.Add(this.SetBinding(() => ViewModel.ViewState.HasContent).WhenSourceChanges(HandleElligibleListVisibilityChanged));

            // Both error variants route to the same command; only the button text differs between
            // them.
            _eventToCommandInfo.Add(_errorView.SetDetachableCommand(ViewModel.ErrorButtonTappedCommand));

            // A new callback is registered each time the view is created, and it holds the view
            // model.
            _viewPager.RegisterOnPageChangeCallback(new CollectionsViewPagerOnPageChangedCallback(ViewModel));
        }

        private void HandleElligibleListVisibilityChanged()
        {
            if (ViewModel.ViewState.HasContent)
            {
                _viewAnimator.SetDisplayedChildById(Resource.Id.collections_content);
            }
        }

        private void HandleErrorVisibilityChanged()
        {
            if (ViewModel.ViewState.Error)
            {
                // Fills the error view before switching to it, so it appears already populated.
                // The CasError variant uses the email address as the button text; the default
                // variant shows the retry title.
                if (ViewModel.ShouldDisplayCasErrorView)
                {
                    _errorView.SetImage(Resource.Drawable.img_cas_error);
                    _errorView.TitleText = ViewModel.CasErrorTitle;
                    _errorView.MessageText = ViewModel.CasErrorMessage;
                    _errorView.ActionButtonText = ViewModel.CasErrorEmail;
                }
                else
                {
                    _errorView.SetImage(Resource.Drawable.img_error_general);
                    _errorView.TitleText = ViewModel.DefaultErrorTitle;
                    _errorView.MessageText = ViewModel.DefaultErrorMessage;
                    _errorView.ActionButtonText = ViewModel.RetryButtonTitle;
                }
                _viewAnimator.SetDisplayedChildById(Resource.Id.view_error);

            }
        }

        private void HandleLoadingVisibilityChanged()
        {
            if (ViewModel.ViewState.Loading)
            {
                _viewAnimator.SetDisplayedChildById(Resource.Id.collections_loading);
            }
        }
    }

    class TabbedCollectionsPagerAdapter : FragmentStateAdapter
    {
        private CollectionsViewModel _viewModel;

        public TabbedCollectionsPagerAdapter(AndroidX.Fragment.App.FragmentManager fm, CollectionsViewModel viewModel, AndroidX.Lifecycle.Lifecycle lifecycle)
            : base(fm, lifecycle)
        {
            // Kept so that ItemCount reads the current length of Tabs.
            _viewModel = viewModel;
        }

        /// <summary>
        /// The tab count follows Tabs, but CreateFragment only knows the EligibleForCollection and Booked
        /// positions.
        /// </summary>
        public override int ItemCount => _viewModel.Tabs.Length;

        public override Fragment CreateFragment(int position)
        {
            // Casts enum values to page positions, so the tab order must match CollectionsType's
            // numeric values.
            switch (position)
            {
                case (int)CollectionsType.EligibleForCollection:
                    return ElligibleVehiclesFragment.NewInstance();
                case (int)CollectionsType.Booked:
                    return BookedVehiclesFragment.NewInstance();
                default:
                    return null;
            }
        }
    }

    class CollectionsViewPagerOnPageChangedCallback : ViewPager2.OnPageChangeCallback
    {
        private CollectionsViewModel _viewModel;

        public CollectionsViewPagerOnPageChangedCallback(CollectionsViewModel viewModel)
        {
            _viewModel = viewModel;
        }

        /// <summary>
        /// Maps the page index straight to CollectionsType. Selecting the page at index
        /// (int)CollectionsType.Booked sets the view model to Booked.
        /// </summary>
        public override void OnPageSelected(int position)
        {
            _viewModel.CollectionsType = (CollectionsType)position;
        }
    }
}
