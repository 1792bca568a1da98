/*
 * Shows a tabbed auction centre: a ViewPager2 whose pages come from a pager adapter built on the
 * view model, a TabLayoutMediator that names each tab from ViewModel.Tabs, and a sliding snackbar
 * that follows the view model's SnackBarViewState. The view model is created in OnCreate and
 * scoped to this fragment through ViewModelProviders. Views, the page-change callback and the
 * snackbar binding are set up in OnCreateView, and the binding is detached in OnDestroyView. The
 * fragment is the view model's navigation service only between OnStart and OnStop; outside that
 * window NavigationService is null. On detach, the current page index is posted as a fragment
 * result to the parent fragment manager.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using Android.OS;
using Android.Views;
using AndroidX.Lifecycle;
using AndroidX.ViewPager2.Adapter;
using AndroidX.ViewPager2.Widget;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.ViewModels.Catalogues;
using RenleMex.BuyerApp.Droid.Activities;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Fragments.Search;
using RenleMex.BuyerApp.Droid.Helpers;
using RenleMex.BuyerApp.Droid.Views;
using Google.Android.Material.Tabs;
using GalaSoft.MvvmLight.Helpers;
using AndroidX.Fragment.App;

namespace RenleMex.BuyerApp.Droid.Fragments.Catalogues
{
    public class AuctionCentreFragment : NavigationChildFragment, TabLayoutMediator.ITabConfigurationStrategy, AuctionCentreViewModel.INavigationService
    {
        private const string AuctionCentreKey = "AuctionCentreKey";
        private const string SelectedTabKey = "SelectedTabKey";

        /// <summary>
        /// Holds the snackbar state binding so OnDestroyView can detach it together with the view
        /// it updates.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();

        public AuctionCentreViewModel ViewModel { get; private set; }

        private ViewPager2 _viewPager;
        private SlidingViewContainer _errorSlidingContainer;
        private SnackbarView _snackbarView;

        public static AuctionCentreFragment NewInstance()
        {
            return new AuctionCentreFragment();
        }

        /// <summary>
        /// Pushes the search results screen onto the navigation parent rather than starting a new
        /// activity; the second argument is passed as null.
        /// </summary>
        public void NavigateToSearchResults(Core.Views.Navigation.SearchResultsInput input)
        {
            var searchResultsFragment = SearchResultsFragment.NewInstance(input);
            NavigationParent.PresentFragment(searchResultsFragment, null);
        }

        /// <summary>
        /// Live sale opens as a separate activity; the slide animations are applied straight after
        /// it starts.
        /// </summary>
        public void NavigateToLiveSale(Core.Views.Navigation.LiveSaleViewInput liveSaleViewInput)
        {
            var intent = LiveSaleActivity.NewIntent(Activity, liveSaleViewInput);

            Activity.StartActivity(intent);
            Activity.OverrideTransition(Resource.Animation.slide_out_up, Resource.Animation.slide_in_down);
        }

        /// <summary>
        /// Called by the TabLayoutMediator once per tab; position indexes ViewModel.Tabs directly,
        /// so it must be a valid index into that list.
        /// </summary>
        public void OnConfigureTab(TabLayout.Tab tab, int position)
        {
            tab.SetText(ViewModel.Tabs[position].ToJavaString());
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The factory lambda supplies the view model for this fragment's ViewModelProviders
            // store.
            ViewModel = ViewModelProviders.Of(this).Get(() => DependencyLocator.Current.CreateAuctionCentreViewModel());
        }

        public override void OnDetach()
        {
            base.OnDetach();

            // If no view was ever created, _viewPager is null and page 0 is reported.
            var result = new Bundle();
            result.PutInt("ViewPager", _viewPager?.CurrentItem ?? 0);

            // The result key is the class name, so a listener must register under
            // nameof(AuctionCentreFragment) to receive the "ViewPager" index.
            ParentFragmentManager.SetFragmentResult(nameof(AuctionCentreFragment), result);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_auction_centre, container, false);
            _errorSlidingContainer = view.FindViewById<SlidingViewContainer>(Resource.Id.fragment_auction_centre_error_sliding_container);
            _snackbarView = view.FindViewById<SnackbarView>(Resource.Id.fragment_auction_centre_error_message_view);
            _viewPager = view.FindViewById<ViewPager2>(Resource.Id.fragment_auction_centre_view_pager);
            // The adapter gets the child fragment manager and this fragment's Lifecycle, so page
            // fragments are children of this fragment.
            _viewPager.Adapter = new TabbedAuctionCentrePagerAdapter(ChildFragmentManager, ViewModel, Lifecycle);
            // This fragment is passed as the tab configuration strategy, so OnConfigureTab labels
            // every tab.
            new TabLayoutMediator(view.FindViewById<TabLayout>(Resource.Id.fragment_auction_centre_tab_layout), _viewPager, this).Attach();

            // SetBindings reads _viewPager and _snackbarView, so it must run after the
            // FindViewById calls above.
            SetBindings();

            return view;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();

            _bindings.DetachAll();
        }

        public override void OnStart()
        {
            base.OnStart();

            // ViewWillAppear runs before the navigation service is assigned, and OnStop mirrors
            // this by calling ViewWillDisappear before clearing it.
            ViewModel.ViewWillAppear();
            ViewModel.NavigationService = this;
        }

        public override void OnStop()
        {
            base.OnStop();

            ViewModel.ViewWillDisappear();
            ViewModel.NavigationService = null;
        }

        private void SetBindings()
        {
            Title = ViewModel.Title;
            // A new callback is registered on each freshly inflated pager, so a page swipe updates
            // the view model's SalesListType.
            _viewPager.RegisterOnPageChangeCallback(new AuctionCentreViewPagerOnPageChangedCallback(ViewModel));
            // The retry label is set once here; the Error branch of HandleSnackbarViewState only
            // supplies the command and makes the button visible.
            _snackbarView.RetryButtonMessage = ViewModel.SnackbarRetryMessage;

            _bindings.Add(this.SetBinding(() => ViewModel.SnackBarViewState).WhenSourceChanges(HandleSnackbarViewState));
        }

        private void HandleSnackbarViewState()
        {
            // The Dismissed state only slides the container away and leaves the last message in place
            // for the next show.
            if (ViewModel.SnackBarViewState == AuctionCentreViewModel.SnackbarViewState.Dismissed)
            {
                _errorSlidingContainer.HideAnimated();
            }
            else if (ViewModel.SnackBarViewState == AuctionCentreViewModel.SnackbarViewState.Reconnecting)
            {
                _snackbarView.SetIconResource(Resource.Drawable.ic_error);
                _snackbarView.Message = ViewModel.SnackbarReconnectingMessage;
                // The retry button appears only in the Error state, which is also the only
                // state that sets the retry command.
                _snackbarView.RetryButtonVisibility = ViewStates.Gone;
                _errorSlidingContainer.ShowAnimated();
            }
            else if (ViewModel.SnackBarViewState == AuctionCentreViewModel.SnackbarViewState.Error)
            {
                // Error is the branch that assigns SnackBarRetryCommand, so the retry button acts
                // on the view model's current command.
                _snackbarView.SetIconResource(Resource.Drawable.ic_signal_failure);
                _snackbarView.Message = ViewModel.SnackbarDisconnectedMessage;
                _snackbarView.RetryCommand = ViewModel.SnackBarRetryCommand;
                _snackbarView.RetryButtonVisibility = ViewStates.Visible;
                _errorSlidingContainer.ShowAnimated();
            }
        }
    }
}
