/*
 * Builds the account tab: a two-column grid of dashboard tiles, a list of settings entries, the
 * user and company names, the app version and a sign-out button. RalteMexViewModel decides what
 * each action does and calls back into this fragment, its navigation service while started, to
 * present child fragments, start activities or open links. A tile tap reaches the view model
 * through the adapter's SelectedItem binding. Settings entries are created as view holders added
 * by hand to a LinearLayout rather than through an adapter. Bindings, command links and the
 * adapter are created in OnCreateView and released in OnDestroyView.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Activity.Result;
using AndroidX.Activity.Result.Contract;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using RenleMex.BuyerApp.Core.ViewModels.ProxyBids;
using RenleMex.BuyerApp.Droid.Activities;
using RenleMex.BuyerApp.Droid.Activities.Startup;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Fragments.Bids;
using RenleMex.BuyerApp.Droid.Fragments.Claims;
using RenleMex.BuyerApp.Droid.Fragments.Collections;
using RenleMex.BuyerApp.Droid.Fragments.Deliveries;
using RenleMex.BuyerApp.Droid.Fragments.ProxyBids;
using RenleMex.BuyerApp.Droid.Fragments.Sundry;
using RenleMex.BuyerApp.Droid.Fragments.VehicleLists;
using RenleMex.BuyerApp.Droid.Helpers;
using RenleMex.BuyerApp.Droid.ViewHolders.RalteMex;
using GalaSoft.MvvmLight.Helpers;
using BindingExtensions = GalaSoft.MvvmLight.Helpers.Extensions;

namespace RenleMex.BuyerApp.Droid.Fragments.RalteMex
{
    public class RalteMexFragment : NavigationChildFragment, RalteMexViewModel.INavigationService, HomeActivity.IBottomNavigationViewRefocusListener
    {
        /// <summary>
        /// Column count of the dashboard GridLayoutManager.
        /// </summary>
        private const int DashboardColumnNumber = 2;

        /// <summary>
        /// Both lists are filled in SetBindings and detached together in OnDestroyView.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();
        private readonly List<Core.Helpers.EventToCommandInfo> _eventToCommandInfo = new List<Core.Helpers.EventToCommandInfo>();

        private RalteMexViewModel _viewModel;
        /// <summary>
        /// Registered in OnCreate because AndroidX requires result launchers to be registered
        /// before the fragment starts.
        /// </summary>
        private ActivityResultLauncher _resultLauncher;
        private TextView _userNameTextView;
        private TextView _companyNameTextView;
        private LinearLayout _settingsSection;
        private Button _signOutButton;
        private TextView _versionTextView;
        /// <summary>
        /// Created from the view model's DashboardTiles in OnCreateView and disposed in
        /// OnDestroyView.
        /// </summary>
        private ObservingPlainRecyclerViewAdapter<RalteMexDashboardTileViewModel> _recyclerViewAdapter;

        public static RalteMexFragment NewInstance() => new RalteMexFragment();

        /// <summary>
        /// Finishes the hosting activity before asking the app to show the splash screen.
        /// </summary>
        public void NavigateToSplashScreen()
        {
            Activity.Finish();
            BuyerApp.Current.NavigateToSplashScreen();
        }

        public void NavigateToTrackedVehicles()
        {
            NavigationParent.PresentFragment(TrackedVehiclesFragment.NewInstance());
        }

        public void NavigateToPurchases()
        {
            // Tagged with the class name, like the notifications screen below, so the fragment can
            // be found by that tag.
            NavigationParent.PresentFragment(PurchasesFragment.NewInstance(), nameof(PurchasesFragment));
        }

        public void NavigateToNotifications()
        {
            NavigationParent.PresentFragment(NotificationSettingsFragment.NewInstance(), nameof(NotificationSettingsFragment));
        }

        public void NavigateToAccountManagement()
        {
            // not to be supported on Android
        }

        public void NavigateToAppTutorial()
        {
            // Explicit intent that starts the onboarding tutorial as a separate activity.
            Intent intent = new Intent(Activity, typeof(OnboardingActivity));
            StartActivity(intent);
        }

        /// <summary>
        /// Help and feedback links are passed through to BuyerApp.Current.OpenUrl unchanged.
        /// </summary>
        public void NavigateToHelpAndSupport(string helpSupportLink)
        {
            BuyerApp.Current.OpenUrl(helpSupportLink);
        }

        public void NavigateToFeedback(string feedbackFormLink)
        {
            BuyerApp.Current.OpenUrl(feedbackFormLink);
        }

        public void NavigateToCollections()
        {
            NavigationParent.PresentFragment(CollectionsFragment.NewInstance());
        }

        public void NavigateToDeliveriesHome()
        {
            NavigationParent.PresentFragment(DeliveriesHomeFragment.NewInstance());
        }

        public void NavigateToClaims()
        {
            NavigationParent.PresentFragment(ClaimsFragment.NewInstance());
        }

        public void NavigateToSundry(Core.ViewModels.Sundry.SundryInvoicesViewModel.Input input)
        {
            NavigationParent.PresentFragment(SundryInvoicesFragment.NewInstance(input));
        }

        public void NavigateToBidOptions()
        {
            NavigationParent.PresentFragment(BidsMenuFragment.NewInstance());
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _viewModel = ViewModelProviders.Of(this).Get(DependencyLocator.Current.CreateRalteMexViewModel);
            _resultLauncher = RegisterForActivityResult(new ActivityResultContracts.StartActivityForResult(), new OnActivityResultCallback(OnActivityResult));
            ShouldHideNavigationBar = true;
        }

        public override void OnStart()
        {
            base.OnStart();

            // The navigation service is attached before ViewWillAppear so that requests made
            // during appearance are handled.
            _viewModel.NavigationService = this;
            _viewModel.ViewWillAppear();
        }

        public override void OnStop()
        {
            base.OnStop();

            // Detached before ViewWillDisappear, so navigation requested while disappearing is not
            // delivered to this fragment.
            _viewModel.NavigationService = null;
            _viewModel.ViewWillDisappear();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.raltemex_fragment, container, attachToRoot: false);

            _userNameTextView = view.FindViewById<TextView>(Resource.Id.userNameTextView);
            _companyNameTextView = view.FindViewById<TextView>(Resource.Id.companyNameTextView);
            _versionTextView = view.FindViewById<TextView>(Resource.Id.appVersionTextView);
            _signOutButton = view.FindViewById<Button>(Resource.Id.signOutButton);
            _settingsSection = view.FindViewById<LinearLayout>(Resource.Id.settingsEntriesLayout);

            RecyclerView collectionView = view.FindViewById<RecyclerView>(Resource.Id.dashboard_recycler_view);
            collectionView.SetLayoutManager(new GridLayoutManager(Activity, DashboardColumnNumber));

            // NOTE: The adapter "owns" the created cell view holders and can handle its disposal, no need to keep them in reference in this fragment
            _recyclerViewAdapter = _viewModel.DashboardTiles.GetRecyclerViewAdapter(CreateCellViewHolder, BindCellViewHolder);
            collectionView.SetAdapter(_recyclerViewAdapter);

            // Settings entries are built before SetBindings; neither depends on the other, but
            // both need the views found above.
            CreateSettingsEntries();
            SetBindings();

            return view;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();

            // Releases everything made in OnCreateView, so a later OnCreateView starts again from
            // a fresh layout and fresh bindings.
            _bindings.DetachAll();
            _eventToCommandInfo.DetachAll();
            _recyclerViewAdapter.SafeDispose();
        }

        /// <summary>
        /// Called through HomeActivity.IBottomNavigationViewRefocusListener and forwards to
        /// TabRefocusCommand with no parameter.
        /// </summary>
        public void OnBottomNavigationViewRefocus()
        {
            _viewModel.TabRefocusCommand.Execute(null);
        }

        internal void OpenProxyBids(ProxyBidsViewModel.Input input)
        {
            // Null-conditional, so nothing happens when the fragment has no NavigationParent.
            NavigationParent?.PresentFragment(ProxyBidsFragment.NewInstance(input));
        }

        /// <summary>
        /// Reads the tile from DashboardTiles by position instead of using the viewModel argument;
        /// holders of any other type are left unbound.
        /// </summary>
        private void BindCellViewHolder(RecyclerView.ViewHolder viewHolder, RalteMexDashboardTileViewModel viewModel, int position)
        {
            if (viewHolder is DashboardTileViewHolder dashboardTileViewHolder)
            {
                dashboardTileViewHolder.Bind(_viewModel.DashboardTiles[position]);
            }
        }

        private RecyclerView.ViewHolder CreateCellViewHolder(ViewGroup parent, int type)
        {
            // Every cell uses the same dashboard_tile_view layout; the view type argument is not
            // consulted.
            return new DashboardTileViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.dashboard_tile_view, parent, attachToRoot: false));
        }

        /// <summary>
        /// Adds one entry view per settings entry in list order; each holder is built against
        /// _settingsSection and receives the shared HelpAndSupportTargetValue.
        /// </summary>
        private void CreateSettingsEntries()
        {
            for (int i = 0; i < _viewModel.SettingsEntries.Count; i++)
            {
                RalteMexSettingsEntryViewModel viewModel = _viewModel.SettingsEntries[i];
                RalteMexSettingsEntryViewHolder settingsEntryView = new RalteMexSettingsEntryViewHolder(_settingsSection);

                _settingsSection.AddView(settingsEntryView.RootView);
                settingsEntryView.Bind(viewModel, _viewModel.HelpAndSupportTargetValue);
            }
        }

        private void OnActivityResult(Java.Lang.Object result)
        {
        }

        private void SetBindings()
        {
            // The sign-out command is run with a null parameter.
            _eventToCommandInfo.Add(_signOutButton.SetDetachableCommand(_viewModel.SignOutCommand, null));
            _signOutButton.Text = _viewModel.SignOutButtonTitle;
            _versionTextView.Text = _viewModel.AppVersion;

            _bindings.Add(this.SetBinding(() => _viewModel.UserName, () => _userNameTextView.Text));
            _bindings.Add(this.SetBinding(() => _viewModel.CompanyName, () => _companyNameTextView.Text));
            // A tile tap sets the adapter's SelectedItem, and this binding turns that change into
            // a call to DashboardTileTappedCommand.
            _bindings.Add(this.SetBinding(() => _recyclerViewAdapter.SelectedItem).WhenSourceChanges(OnItemTapped));
        }

        private void OnItemTapped()
        {
            // Passes the tapped tile view model as the command parameter.
            _viewModel.DashboardTileTappedCommand.Execute(_recyclerViewAdapter.SelectedItem);
        }
    }
}
