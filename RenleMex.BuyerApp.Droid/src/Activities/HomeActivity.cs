/*
 * Runs the buyer app's main screen, a bottom navigation bar where each tab is a NavigationFragment
 * that holds its own stack of child screens. Picking a tab adds its id to _navigationStack and
 * attaches that tab's fragment. A back press first pops inside the current tab, then returns to
 * earlier tabs through that history, and finally closes the activity. HandleIntent reads incoming
 * intents, both the first one and any that arrive through OnNewIntent, and uses them to switch
 * tabs and open search results or proxy bids. The view model navigates through the
 * INavigationService methods, which depend on OnCreate having set up the menu; OnDestroy removes
 * that link.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidX.Activity.Result;
using AndroidX.Activity.Result.Contract;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.ViewModels;
using RenleMex.BuyerApp.Core.ViewModels.ProxyBids;
using RenleMex.BuyerApp.Core.Views.Navigation;
using RenleMex.BuyerApp.Droid.Activities.Startup;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Fragments;
using RenleMex.BuyerApp.Droid.Fragments.Catalogues;
using RenleMex.BuyerApp.Droid.Fragments.Home;
using RenleMex.BuyerApp.Droid.Fragments.RalteMex;
using RenleMex.BuyerApp.Droid.Fragments.Search;
using RenleMex.BuyerApp.Droid.Fragments.VehicleLists;
using RenleMex.BuyerApp.Droid.Helpers;
using Google.Android.Material.BottomNavigation;
using Google.Android.Material.Navigation;
using Java.Lang;
using Microsoft.AppCenter.Crashes;

namespace RenleMex.BuyerApp.Droid.Activities
{
    /// <summary>
    /// SingleTop means a new intent for an instance already on top is delivered to OnNewIntent
    /// instead of creating a second HomeActivity.
    /// </summary>
    [Activity(Label = "HomeActivity", Theme = "@style/AppTheme.NoActionBar", WindowSoftInputMode = SoftInput.AdjustResize, ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTop)]
    public class HomeActivity : BaseActivity, HomeViewModel.INavigationService
    {
        /// <summary>
        /// HandleIntent raises this just before it opens search results for a search-results deep
        /// link.
        /// </summary>
        public event EventHandler OpenedThroughDeepLink;

        /// <summary>
        /// InputKey carries a serialized SearchResultsInput, HomeInputKey carries the view model
        /// input read in OnCreate, and ProxyBidsInputKey carries proxy bids input for
        /// suspended-proxy notifications.
        /// </summary>
        public const string InputKey = "SearchResultsInput";
        public const string HomeInputKey = "HomeInput";
        public const string ProxyBidsInputKey = "ProxyBidsInput";

        /// <summary>
        /// These are bundle keys shared by OnSaveInstanceState and RestoreInstanceState.
        /// </summary>
        private const string LastScreenIdKey = "LastScreenId";
        private const string NavigationStackKey = "NavigationStack";

        /// <summary>
        /// This tab is selected when there is no saved state, and it is the first entry of a new
        /// navigation stack.
        /// </summary>
        public int DefaultMenuItemId => Resource.Id.action_home;

        /// <summary>
        /// Holds the history of selected tab ids. OnCreate creates it and OnSaveInstanceState saves
        /// it as an int array.
        /// </summary>
        private HomeNavigationStack _navigationStack;

        private ActivityResultLauncher _requestPermissionLauncher;

        private HomeViewModel _viewModel;
        private BottomNavigationView _bottomNavigationView;

        /// <summary>
        /// Holds the id last passed to OpenFragmentById. It is saved so that a recreated activity
        /// selects the same tab again.
        /// </summary>
        private int _lastScreenId;

        /// <summary>
        /// Each value's ToString() is the fragment tag that LoadFragment uses to find that tab's
        /// NavigationFragment, so renaming a value changes the tag.
        /// </summary>
        public enum HomeNavigationFragmentType
        {
            Home,
            Catalogues,
            Search,
            UpNext,
            Tracked,
            RalteMex
        }

        /// <summary>
        /// A tab's top fragment implements this to react when its tab is tapped again while no
        /// child screen is pushed.
        /// </summary>
        public interface IBottomNavigationViewRefocusListener
        {
            void OnBottomNavigationViewRefocus();
        }

        /// <summary>
        /// The input is optional, and when it is null no HomeInputKey extra is written.
        /// </summary>
        public static Intent NewIntent(Context context, HomeViewModel.Input input)
        {
            var intent = new Intent(context, typeof(HomeActivity));

            if (input != null)
            {
                intent.PutAsSerializedJson(HomeInputKey, input);
            }

            return intent;
        }

        /// <summary>
        /// The type extra written here matches the default in HandleIntent. Any intent that has
        /// InputKey but no type extra is therefore also handled as a search-results deep link.
        /// </summary>
        public static Intent CreateIntentForSearchResultsDeepLink(Context context, SearchResultsInput searchResultsInput)
        {
            var intent = new Intent(context, typeof(HomeActivity));
            intent.PutAsSerializedJson(InputKey, searchResultsInput);
            intent.PutExtra("HomeActivityDeepLinkType", (int)HomeActivityDeepLinkType.SearchResultsDeepLinking);

            return intent;
        }

        /// <summary>
        /// This intent carries only the type flag, and HandleIntent responds to it by switching to
        /// the Up Next tab.
        /// </summary>
        public static Intent CreateIntentForNotification(Context context)
        {
            var intent = new Intent(context, typeof(HomeActivity));
            intent.PutExtra("HomeActivityDeepLinkType", (int)HomeActivityDeepLinkType.Notification);

            return intent;
        }

        /// <summary>
        /// HandleIntent switches to the raltemex tab and passes this input to
        /// RalteMexFragment.OpenProxyBids.
        /// </summary>
        public static Intent CreateIntentForSuspendedProxyNotification(Context context, ProxyBidsViewModel.Input input)
        {
            var intent = new Intent(context, typeof(HomeActivity));
            intent.PutExtra("HomeActivityDeepLinkType", (int)HomeActivityDeepLinkType.SuspendedProxyNotification);
            intent.PutAsSerializedJson(ProxyBidsInputKey, input);

            return intent;
        }

        #region Navigation Service

        /// <summary>
        /// Setting SelectedItemId to a different item raises ItemSelected, which loads that tab
        /// with CommitNow, so FindFragmentById then returns the new tab. If the tab is already
        /// selected, the library raises ItemReselected instead. PopToRoot clears earlier screens
        /// before the new one is presented.
        /// </summary>
        public void NavigateToPurchases()
        {
            _bottomNavigationView.SelectedItemId = Resource.Id.raltemex;

            var navigationFragment = SupportFragmentManager.FindFragmentById(Resource.Id.fragmentContainer) as NavigationFragment;
            navigationFragment.PopToRoot();
            navigationFragment.PresentFragment(PurchasesFragment.NewInstance());
        }

        public void NavigateToTrackedVehicles()
        {
            _bottomNavigationView.SelectedItemId = Resource.Id.raltemex;

            var navigationFragment = SupportFragmentManager.FindFragmentById(Resource.Id.fragmentContainer) as NavigationFragment;
            navigationFragment.PopToRoot();
            navigationFragment.PresentFragment(TrackedVehiclesFragment.NewInstance());
        }

        public void NavigateToSearchResults(SearchResultsInput input)
        {
            _bottomNavigationView.SelectedItemId = Resource.Id.action_search;

            var navigationFragment = SupportFragmentManager.FindFragmentById(Resource.Id.fragmentContainer) as NavigationFragment;
            navigationFragment.PopToRoot();
            navigationFragment.PresentFragment(SearchResultsFragment.NewInstance(input));
        }

        /// <summary>
        /// Faceted search opens only when the Search tab's root is a SearchVehicleFragment;
        /// otherwise the tab just stays at its root.
        /// </summary>
        public void NavigateToSearchScreen()
        {
            _bottomNavigationView.SelectedItemId = Resource.Id.action_search;

            var navigationFragment = SupportFragmentManager.FindFragmentById(Resource.Id.fragmentContainer) as NavigationFragment;
            navigationFragment.PopToRoot();

            (navigationFragment.RootFragment as SearchVehicleFragment)?.OpenFacetedSearch();
        }

        /// <summary>
        /// Onboarding is started on top of this activity, which is not finished.
        /// </summary>
        public void NavigateToOnboardingScreen()
        {
            var intent = new Intent(this, typeof(OnboardingActivity));
            StartActivity(intent);
        }

        #endregion

        #region Android Lifecycle

        /// <summary>
        /// RestoreInstanceState reads both values back, and the stack array is passed to
        /// ApplyArray.
        /// </summary>
        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            outState.PutInt(LastScreenIdKey, _lastScreenId);
            outState.PutIntArray(NavigationStackKey, _navigationStack.ToArray());
        }

        /// <summary>
        /// Because of SingleTop, later launches arrive here. The version check runs again before
        /// the new intent is handled.
        /// </summary>
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);

            _viewModel.CheckApplicationVersion();
            HandleIntent(intent);
        }

        /// <summary>
        /// The order of setup matters. The view model must exist before SetBindings reads its
        /// texts. The menu must exist before RestoreInstanceState selects an item.
        /// RestoreInstanceState runs before HandleIntent so that a deep link's tab replaces the
        /// restored or default tab.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // AppRestarted comes from the base activity. When it is true, no field here is set,
            // which is why OnDestroy checks the same flag before it uses _viewModel.
            if (AppRestarted)
            {
                return;
            }

            _navigationStack = new HomeNavigationStack(DefaultMenuItemId);

            var input = Intent.Extras.GetFromSerializedJson<HomeViewModel.Input>(HomeInputKey);
            _viewModel = ViewModelProviders.Of(this).Get(() => DependencyLocator.Current.CreateHomeViewModel(input));
            // NavigationService is set to the current instance every time the activity is created.
            _viewModel.NavigationService = this;

            // ViewDidLoad runs only on a fresh start, not when the activity is recreated from
            // saved state.
            if (savedInstanceState == null)
            {
                _viewModel.ViewDidLoad();
            }

            SetContentView(Resource.Layout.activity_home);

            SetupMenu();
            SetBindings();
            RestoreInstanceState(savedInstanceState);
            HandleIntent(Intent);

            OnBackPressedDispatcher.AddCallback(new BackPressedCallback(true, BackPressedAction));

            // On Android 13 and later, the notification permission is requested only when it has
            // not already been granted.
            if (AndroidVersionHelper.IsAtLeast33)
            {
                if (CheckSelfPermission(Android.Manifest.Permission.PostNotifications) == Android.Content.PM.Permission.Granted)
                    return;

                // AndroidX requires result launchers to be registered before the activity is
                // started, which is why this happens inside OnCreate.
                _requestPermissionLauncher = RegisterForActivityResult(new ActivityResultContracts.RequestPermission(),
                    new OnActivityResultCallback(OnPermissionResult));
                _requestPermissionLauncher.Launch(Android.Manifest.Permission.PostNotifications);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (AppRestarted)
            {
                return;
            }

            // Clearing this stops the view model from calling navigation methods on this destroyed
            // instance.
            _viewModel.NavigationService = null;
        }

        protected override void OnResume()
        {
            base.OnResume();
            _viewModel.ViewDidAppear();
        }

        #endregion
        /// <summary>
        /// OpenSearchResults uses this main-looper handler to defer its last step until the current
        /// message has finished.
        /// </summary>
        private Handler _handler = new Handler(Looper.MainLooper);

        /// <summary>
        /// Back is handled in three stages: pop within the current tab if it has more than one
        /// child, otherwise go back to the previous tab from history, and finish only when the
        /// history returns null.
        /// </summary>
        private void BackPressedAction()
        {
            var selectedFragment = SupportFragmentManager.FindFragmentById(Resource.Id.fragmentContainer) as NavigationFragment;
            if (selectedFragment.NumberOfChildren > 1)
            {
                selectedFragment.Pop();
                return;
            }

            var previousId = _navigationStack.OnBackPressed();
            if (previousId != null)
            {
                // Selecting the earlier tab raises ItemSelected, so BottomNavigationItemSelected
                // also passes this id to Push.
                _bottomNavigationView.SelectedItemId = previousId.Value;
            }
            else
            {
                Finish();
            }
        }

        private void OnHomeActivityOpenedThroughDeepLink(EventArgs e)
        {
            OpenedThroughDeepLink?.Invoke(this, e);
        }

        /// <summary>
        /// A missing type extra defaults to SearchResultsDeepLinking. For example, an intent from
        /// NewIntent with no extras gets that default type but has no InputKey, so none of the
        /// branches run.
        /// </summary>
        private void HandleIntent(Intent intent)
        {
            var deepLink = intent.GetIntExtra("HomeActivityDeepLinkType", (int)HomeActivityDeepLinkType.SearchResultsDeepLinking);
            // Deep link, we want to go to the result with id
            if (intent.HasExtra(InputKey) && deepLink == (int)HomeActivityDeepLinkType.SearchResultsDeepLinking)
            {
                // The search-results branch checks for InputKey, so an intent with only the type
                // flag does not open search results.
                var input = intent.GetFromSerializedJson<SearchResultsInput>(InputKey);
                OnHomeActivityOpenedThroughDeepLink(new EventArgs());
                OpenSearchResults(input);
            }

            if (deepLink == (int)HomeActivityDeepLinkType.Notification)
            {
                // Setting SelectedItemId loads the tab through the ItemSelected handler.
                _bottomNavigationView.SelectedItemId = Resource.Id.action_up_next;
            }

            if (deepLink == (int)HomeActivityDeepLinkType.SuspendedProxyNotification)
            {
                _bottomNavigationView.SelectedItemId = Resource.Id.raltemex;
                var navigationFragment = SupportFragmentManager.FindFragmentById(Resource.Id.fragmentContainer) as NavigationFragment;
                navigationFragment.PopToRoot();

                // Proxy bids open only when the tab's root is a RalteMexFragment.
                var input = intent.GetFromSerializedJson<ProxyBidsViewModel.Input>(ProxyBidsInputKey);
                (navigationFragment.RootFragment as RalteMexFragment)?.OpenProxyBids(input);
            }
        }

        private void SetupMenu()
        {
            _bottomNavigationView = FindViewById<BottomNavigationView>(Resource.Id.bottomNavigationView);
            _bottomNavigationView.InflateMenu(Resource.Menu.bottom_navigation_buyer);
            _bottomNavigationView.Menu.FindItem(Resource.Id.action_home).SetVisible(true);
            _bottomNavigationView.LabelVisibilityMode = LabelVisibilityMode.LabelVisibilityLabeled;
            // The ItemSelected handler records history and loads tabs, and the ItemReselected
            // handler either pops to root or refocuses the top fragment.
            _bottomNavigationView.ItemSelected += BottomNavigationItemSelected;
            _bottomNavigationView.ItemReselected += BottomNavigationItemReselected;
        }

        /// <summary>
        /// On a fresh start savedState is null, so lastState is null and DefaultMenuItemId is used.
        /// If a bundle lacks the key, GetInt returns the same default.
        /// </summary>
        private void RestoreInstanceState(Bundle savedState)
        {
            var lastState = savedState?.GetInt(LastScreenIdKey, DefaultMenuItemId);
            var savedStack = savedState?.GetIntArray(NavigationStackKey);
            if (savedStack != null)
                _navigationStack.ApplyArray(savedStack);

            _lastScreenId = lastState ?? DefaultMenuItemId;

            // The reselect handler is unhooked here so that restoring an item that is already
            // selected does not pop a tab or refocus a fragment. Selecting a different item still
            // goes through ItemSelected.
            _bottomNavigationView.ItemReselected -= BottomNavigationItemReselected;
            _bottomNavigationView.SelectedItemId = _lastScreenId;
            _bottomNavigationView.ItemReselected += BottomNavigationItemReselected;
        }

        /// <summary>
        /// Every selection is pushed before its tab loads, including selections made in code.
        /// </summary>
        private void BottomNavigationItemSelected(object sender, NavigationBarView.ItemSelectedEventArgs e)
        {
            _navigationStack.Push(e.Item.ItemId);
            OpenFragmentById(e.Item.ItemId);
        }

        /// <summary>
        /// An id that matches no case loads nothing but is still stored in _lastScreenId.
        /// </summary>
        private void OpenFragmentById(int id)
        {
            switch (id)
            {
                case Resource.Id.action_home:
                    OpenHome();
                    break;
                case Resource.Id.action_catalogues:
                    OpenSaleCatalogues();
                    break;
                case Resource.Id.action_search:
                    OpenSearchVehicle();
                    break;
                case Resource.Id.action_up_next:
                    OpenUpNextVehicles();
                    break;
                case Resource.Id.action_tracked:
                    OpenTrackedVehicles();
                    break;
                case Resource.Id.raltemex:
                    OpenSettings();
                    break;
            }

            _lastScreenId = id;
        }

        /// <summary>
        /// Tapping the current tab again pops it to its root if it has children. Otherwise the top
        /// fragment is notified, if it implements the refocus listener.
        /// </summary>
        private void BottomNavigationItemReselected(object sender, NavigationBarView.ItemReselectedEventArgs e)
        {
            var selectedFragment = SupportFragmentManager.FindFragmentById(Resource.Id.fragmentContainer) as NavigationFragment;
            if (selectedFragment.NumberOfChildren > 1)
            {
                selectedFragment.PopToRoot();
            }
            else
            {
                try
                {
                    var topFragment = selectedFragment.TopFragment as IBottomNavigationViewRefocusListener;
                    topFragment?.OnBottomNavigationViewRefocus();
                }
                catch (InvalidOperationException ex)
                {
                    var data = new Dictionary<string, string>
                    {
                        { "isDestroyed", $"{IsDestroyed}" },
                        { "isFinishing", $"{IsFinishing}" },
                        { "itemId", $"{_bottomNavigationView.SelectedItemId}" },
                        { "salesId", $"{Resource.Id.action_catalogues}" },
                        { "searchId", $"{Resource.Id.action_search}" },
                        { "upNextId", $"{Resource.Id.action_up_next}" },
                        { "ralteMexId", $"{Resource.Id.raltemex}" },
                    };

                    var attachmentText = new StackTrace().ToString();
                    var attachment = ErrorAttachmentLog.AttachmentWithText(e.ToString(), "exceptionMessage.txt");
                    var stackTraceAttachment = ErrorAttachmentLog.AttachmentWithText(attachmentText, "additionalStacktrace.txt");
                    ErrorAttachmentLog[] attachments = { attachment, stackTraceAttachment };
                    Crashes.TrackError(ex, data, attachments);
                    throw;
                }
            }
        }

        /// <summary>
        /// action_tracked is not given a title here, so it keeps the title from the menu resource.
        /// </summary>
        private void SetBindings()
        {
            _bottomNavigationView.Menu.FindItem(Resource.Id.action_home).SetTitle(_viewModel.HomeText);
            _bottomNavigationView.Menu.FindItem(Resource.Id.action_catalogues).SetTitle(_viewModel.SalesText);
            _bottomNavigationView.Menu.FindItem(Resource.Id.action_search).SetTitle(_viewModel.SearchVehicleText);
            _bottomNavigationView.Menu.FindItem(Resource.Id.action_up_next).SetTitle(_viewModel.UpNextVehiclesText);
            _bottomNavigationView.Menu.FindItem(Resource.Id.raltemex).SetTitle(_viewModel.RalteMexText);
        }

        private void OpenHome()
        {
            LoadFragment(HomeNavigationFragmentType.Home);
        }

        private void OpenSaleCatalogues()
        {
            LoadFragment(HomeNavigationFragmentType.Catalogues);
        }

        private void OpenSearchVehicle()
        {
            LoadFragment(HomeNavigationFragmentType.Search);
        }

        private void OpenUpNextVehicles()
        {
            LoadFragment(HomeNavigationFragmentType.UpNext);
        }

        private void OpenTrackedVehicles()
        {
            LoadFragment(HomeNavigationFragmentType.Tracked);
        }

        private void OpenSettings()
        {
            LoadFragment(HomeNavigationFragmentType.RalteMex);
        }

        /// <summary>
        /// Each tab's fragment is found by its tag. An existing one is attached again, which keeps
        /// its child stack, and a missing one is created with its root fragment. The previous
        /// primary fragment is detached rather than removed, so it stays in the manager for later.
        /// CommitNow applies this synchronously, which lets callers look up the container right
        /// away.
        /// </summary>
        private void LoadFragment(HomeNavigationFragmentType type)
        {
            var tag = type.ToString();
            var transaction = SupportFragmentManager.BeginTransaction();
            if (SupportFragmentManager.FindFragmentByTag(tag) is not NavigationFragment fragment)
            {
                fragment = NavigationFragment.NewInstance(CreateRootFragment(type));
                transaction.Add(Resource.Id.fragmentContainer, fragment, tag);
            }
            else
            {
                transaction.Attach(fragment);
            }

            var oldFragment = SupportFragmentManager.PrimaryNavigationFragment;
            if (oldFragment != null && oldFragment != fragment)
            {
                transaction.Detach(oldFragment);
            }

            transaction.SetPrimaryNavigationFragment(fragment);
            transaction.SetReorderingAllowed(true);
            transaction.CommitNow();
        }

        private NavigationChildFragment CreateRootFragment(HomeNavigationFragmentType type)
        {
            switch (type)
            {
                case HomeNavigationFragmentType.Home:
                    return HomeScreenFragment.NewInstance();
                case HomeNavigationFragmentType.Catalogues:
                    return AuctionCentreFragment.NewInstance();
                case HomeNavigationFragmentType.Search:
                    return SearchVehicleFragment.NewInstance();
                case HomeNavigationFragmentType.UpNext:
                    return UpNextVehiclesFragment.NewInstance();
                case HomeNavigationFragmentType.Tracked:
                    return TrackedVehiclesFragment.NewInstance();
                case HomeNavigationFragmentType.RalteMex:
                    return RalteMexFragment.NewInstance();
                default:
                    return null;
            }
        }

        private void OpenSearchResults(SearchResultsInput searchResultsInput)
        {
            // The tab is set only when it differs, so a search tab that is already selected does
            // not get a reselect event.
            if (_bottomNavigationView.SelectedItemId != Resource.Id.action_search)
            {
                _bottomNavigationView.SelectedItemId = Resource.Id.action_search;
            }

            var searchNavigationFragment = SupportFragmentManager.FindFragmentById(Resource.Id.fragmentContainer) as NavigationFragment;
            searchNavigationFragment.PopToRoot();

            // This step is posted to run after PopToRoot has settled. It then takes the first
            // child of the Search tab's fragment as the SearchVehicleFragment that opens the
            // results.
            _handler.Post(() => (SupportFragmentManager.FindFragmentByTag(HomeNavigationFragmentType.Search.ToString()).ChildFragmentManager.Fragments[0] as SearchVehicleFragment).NavigateToSearchResults(searchResultsInput));
        }

        private void OnPermissionResult(Java.Lang.Object @object)
        {

        }
    }
}
