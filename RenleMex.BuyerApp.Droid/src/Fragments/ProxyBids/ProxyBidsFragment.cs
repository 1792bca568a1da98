/*
 * Shows the user's proxy bids as a paged list, with filter chips, a suspended-bids banner and
 * switchable loading, error and empty states. OnCreate reads the serialized input from Arguments,
 * gets the view model and restores any saved sort/filter state. OnCreateView then inflates the
 * views, wires the adapter and the dialog result listeners, and calls SetBindings to tie
 * view-model properties to views. The fragment serves as the view model's navigation service only
 * between OnStart and OnStop. Results from the bid-review and filter dialogs come back through
 * OnFragmentResult, which refreshes the list or applies filters.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Activity.Result;
using AndroidX.Activity.Result.Contract;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Filters;
using RenleMex.BuyerApp.Core.ViewModels.ProxyBids;
using RenleMex.BuyerApp.Core.Views.Navigation;
using RenleMex.BuyerApp.Droid.Activities;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Fragments.VehicleDetails;
using RenleMex.BuyerApp.Droid.Helpers;
using BindingConverters = RenleMex.BuyerApp.Droid.Helpers.BindingConverters;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using RenleMex.BuyerApp.Droid.ViewHolders;
using RenleMex.BuyerApp.Droid.ViewHolders.ProxyBids;
using RenleMex.BuyerApp.Droid.ViewHolders.Search;
using RenleMex.BuyerApp.Droid.Views;
using GalaSoft.MvvmLight.Helpers;
using Google.Android.Material.Snackbar;

namespace RenleMex.BuyerApp.Droid.Fragments.ProxyBids;

public class ProxyBidsFragment : NavigationChildFragment, ProxyBidsViewModel.INavigationService, ILiveSaleNavigationService, IFragmentResultListener
{
    /// <summary>
    /// Bundle key for the view model's sort/filter state, written in OnSaveInstanceState and read
    /// back in OnCreate when the fragment is recreated.
    /// </summary>
    private const string SortFilterStateBundleKey = "SortFilterState";
    /// <summary>
    /// Arguments key for the JSON-serialized input, written by NewInstance and read in OnCreate.
    /// </summary>
    private const string InputKey = "proxyBidsInput";

    /// <summary>
    /// Bindings and command hookups are collected in these two lists so OnDestroyView can detach
    /// them together, since each OnCreateView adds a fresh set.
    /// </summary>
    private readonly List<Binding> _bindings = new();
    private readonly List<EventToCommandInfo> _eventToCommandInfo = new();

    private ProxyBidsViewModel _viewModel;
    /// <summary>
    /// Registered in OnCreate because AndroidX requires activity-result launchers to be registered
    /// before the fragment is started.
    /// </summary>
    private ActivityResultLauncher _resultLauncher;
    private ViewAnimator _viewAnimator;
    private LoadingView _loadingView;
    private ErrorView _errorView;
    private NoContentView _noContentView;
    private ActionBarFilterButton _filterButton;
    private RecyclerView _proxyBidsRecyclerView;
    private FilterChipsView _filterChipsView;
    /// <summary>
    /// A single footer holder is inflated once in OnCreateView, and CreateFooter hands back this
    /// same instance instead of inflating a new one.
    /// </summary>
    private LoadingMoreFooterViewHolder _footerViewHolder;
    private ObservingPlainRecyclerViewAdapter<ProxyBidVehicleViewModel> _recyclerViewAdapter;

    // Suspended Bids Banner
    private ViewGroup _suspendedBidsBanner;
    private TextView _suspendedBidsCount;
    private TextView _suspendedBidsMessage;
    private TextView _suspendedBidsButton;

    /// <summary>
    /// The input goes into Arguments as JSON so OnCreate can rebuild it after the framework
    /// recreates the fragment.
    /// </summary>
    public static ProxyBidsFragment NewInstance(ProxyBidsViewModel.Input input)
    {
        var args = new Bundle();
        args.PutAsSerializedJson(InputKey, input);

        return new ProxyBidsFragment
        {
            Arguments = args
        };
    }

    /// <summary>
    /// The dialog tag is the same string as the result key registered in OnCreateView and matched
    /// in OnFragmentResult.
    /// </summary>
    public void NavigateToReviewBidPage(ListingChangesViewModel.Input input)
    {
        var modals = ListingChangesFragment.NewInstance(input);
        modals.Show(ParentFragmentManager, "ListingChangesFragment");
    }

    public void NavigateToFilters(ProxyBidsFilterViewModel.BidsFiltersInput input)
    {
        var modals = GenericFilterHomeFragment.NewInstance(input);
        modals.Show(ParentFragmentManager, "GenericFilterHomeFragment");
    }

    /// <summary>
    /// The launch goes through _resultLauncher, so OnLiveSaleActivityResult refreshes the list
    /// whenever the live sale activity returns, whatever its result.
    /// </summary>
    public void NavigateToLiveSale(LiveSaleViewInput liveSaleViewInput)
    {
        var intent = LiveSaleActivity.NewIntent(Activity, liveSaleViewInput);

        _resultLauncher.Launch(intent);
        Activity.OverrideTransition(Resource.Animation.pull_up_from_bottom, Resource.Animation.push_down_to_bottom);
    }

    /// <summary>
    /// If there is no NavigationParent, the null-conditional call does nothing and no navigation
    /// happens.
    /// </summary>
    public void NavigateToEditBid(VehicleDetailsViewInput vehicleDetailsViewInput)
    {
        var modals = VehicleDetailsFragment.NewInstance(vehicleDetailsViewInput);
        NavigationParent?.PresentFragment(modals);
    }

    public void OnFragmentResult(string key, Bundle bundle)
    {
        switch (key)
        {
            case "ListingChangesFragment":
                {
                    // When "editBid" is true, the edit flow opens and the break skips both the
                    // snackbar and the refresh. Otherwise, including a null bundle, the user sees
                    // a confirmation and the list reloads.
                    if (bundle != null && bundle.GetBoolean("editBid"))
                    {
                        var input = bundle.GetFromSerializedJson<VehicleDetailsViewInput>("vehicleDetailsInput");
                        NavigateToEditBid(input);
                        break;
                    }
                    DisplayConfirmationSnackbar();
                    //Refresh List
                    _viewModel.ProxyBidsRefresh();
                    break;
                }

            case "GenericFilterHomeFragment":
                {
                    // Both keys can be present in one bundle. The dismissal is reported before the
                    // filters are applied. This branch does not check the bundle for null.
                    if (bundle.ContainsKey("isDismissed"))
                    {
                        _viewModel.OnFiltersDismissed();
                    }
                    if (bundle.ContainsKey("filters"))
                    {
                        var filters = bundle.GetFromSerializedJson<Dictionary<string, List<string>>>("filters");
                        var sortOption = bundle.GetString("sortOption");
                        _viewModel.OnFiltersApplied(filters, sortOption);
                    }
                    break;
                }
        }
    }

    public override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);

        // The input is read before the provider call because the factory lambda needs it when no
        // view model exists yet.
        var input = Arguments.GetFromSerializedJson<ProxyBidsViewModel.Input>(InputKey);

        _viewModel = ViewModelProviders.Of(this).Get(() =>
        {
            return DependencyLocator.Current.CreateProxyBidsViewModel(input);
        });

        _resultLauncher = RegisterForActivityResult(new ActivityResultContracts.StartActivityForResult(), new OnActivityResultCallback(OnLiveSaleActivityResult));

        // Saved state exists only when the fragment is recreated. On first creation the view model
        // is set up from the input alone.
        if (savedInstanceState != null)
        {
            var state = savedInstanceState.GetFromSerializedJson<GenericSortFilterState>(SortFilterStateBundleKey);
            _viewModel.SetupWithState(state);
        }

        MenuId = Resource.Menu.help_menu;
    }

    public override void OnSaveInstanceState(Bundle outState)
    {
        base.OnSaveInstanceState(outState);

        // The view model's current sort/filter state is serialized here so OnCreate can pass it to
        // SetupWithState after recreation.
        var state = _viewModel.GetCurrentState();
        outState.PutAsSerializedJson(SortFilterStateBundleKey, state);
    }

    public override void OnStart()
    {
        base.OnStart();
        _viewModel.ViewWillAppear();
        // Cleared again in OnStop, so the view model can call these navigation methods only while
        // the fragment is started.
        _viewModel.NavigationService = this;
    }

    public override void OnResume()
    {
        base.OnResume();

        // Runs on every resume. It needs NavigationParent and its Toolbar to be set, because
        // UpdateFilterButton dereferences both without a check.
        UpdateFilterButton();
    }

    public override void OnStop()
    {
        base.OnStop();
        _viewModel.NavigationService = null;
    }

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
        var view = inflater.Inflate(Resource.Layout.fragment_proxy_bids, container, false);

        // The layout root is cast to the ViewAnimator, and the Handle* methods switch its
        // displayed child by view id.
        _viewAnimator = view as ViewAnimator;

        _noContentView = view.FindViewById<NoContentView>(Resource.Id.noContentView);
        _loadingView = view.FindViewById<LoadingView>(Resource.Id.loadingView);
        _errorView = view.FindViewById<ErrorView>(Resource.Id.errorView);

        _suspendedBidsBanner = view.FindViewById<ViewGroup>(Resource.Id.suspendedBidsBanner);
        _suspendedBidsCount = view.FindViewById<TextView>(Resource.Id.suspendedBidsCount);
        _suspendedBidsMessage = view.FindViewById<TextView>(Resource.Id.suspendedBidsMessage);
        _suspendedBidsButton = view.FindViewById<TextView>(Resource.Id.suspendedBidsButton);

        // The filter button is built in code rather than found in the layout. UpdateFilterButton
        // attaches it to the toolbar's filter menu item.
        _filterButton = new ActionBarFilterButton(Context);
        _filterChipsView = view.FindViewById<FilterChipsView>(Resource.Id.proxyBidsFilterView);

        _proxyBidsRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.proxyBidsRecyclerView);
        _proxyBidsRecyclerView.SetLayoutManager(new LinearLayoutManager(Context));

        // The adapter comes from the view model's cell collection and uses the two delegates below
        // to create and bind each bid row.
        _recyclerViewAdapter = _viewModel.ProxyBidVehicleCells.GetRecyclerViewAdapter(

            CreateCellViewHolder,
            BindCellViewHolder);
        _proxyBidsRecyclerView.SetAdapter(_recyclerViewAdapter);
        _proxyBidsRecyclerView.AddItemDecoration(new TransparentVerticalItemDecoration());

        // The footer is inflated once, with the recycler as layout parent but not attached to it.
        // SetupFooter later adds it to the adapter or removes it.
        var footerView = LayoutInflater.Inflate(Resource.Layout.recycler_loading_more_footer, _proxyBidsRecyclerView, false);
        _footerViewHolder = new LoadingMoreFooterViewHolder(footerView);
        _footerViewHolder.ViewBackground = null;

        // Listen for messages between sub-view controllers
        Activity.SupportFragmentManager.SetFragmentResultListener("ListingChangesFragment", this, this);
        Activity.SupportFragmentManager.SetFragmentResultListener("GenericFilterHomeFragment", this, this);
        // Runs last, because the bindings read the views and the footer holder assigned above.
        SetBindings();
        return view;
    }

    public override void OnDestroyView()
    {
        base.OnDestroyView();
        // Detached here so the next OnCreateView can bind new views without duplicate bindings.
        _bindings.DetachAll();
        _eventToCommandInfo.DetachAll();
    }

    private void DisplayConfirmationSnackbar()
    {
        // The snackbar is anchored to the recycler view, and its text comes from the view model.
        var snackBar = Snackbar.Make(_proxyBidsRecyclerView, _viewModel.ProxyBidUpdatedSnackbarMessage, Snackbar.LengthLong);
        snackBar.SetTextColor(Context.GetColorCompat(Resource.Color.vanilla));
        snackBar.SetBackgroundTint(Context.GetColorCompat(Resource.Color.deepGrey));
        snackBar.Show();
    }

    private void OnLiveSaleActivityResult(Java.Lang.Object obj)
    {
        // Any result, including a cancelled one, triggers a reload of the bids.
        _viewModel.ProxyBidsRefresh();
    }

    private RecyclerView.ViewHolder CreateCellViewHolder(ViewGroup parent, int type)
    {
        var view = LayoutInflater.From(parent.Context)
            .Inflate(Resource.Layout.viewholder_proxy_bid_car, parent, false);

        return new ProxyBidVehicleViewHolder(view);
    }

    /// <summary>
    /// Bidding rows drive paging: binding the last cell requests the next page. For example, with
    /// 20 cells, binding position 19 calls OnListScrolledToBottom.
    /// </summary>
    private void BindCellViewHolder(RecyclerView.ViewHolder viewHolder, ProxyBidVehicleViewModel viewModel, int position)
    {
        (viewHolder as ProxyBidVehicleViewHolder).Bind(viewModel);

        if (position == _viewModel.ProxyBidVehicleCells.Count - 1)
        {
            _viewModel.OnListScrolledToBottom();
        }
    }

    private void BindFilterCellViewHolder(RecyclerView.ViewHolder viewHolder, ChipViewModel viewModel, int position)
    {
        (viewHolder as ChipViewHolder).Bind(viewModel);
    }

    private RecyclerView.ViewHolder CreateFilterCellViewHolder(ViewGroup parent, int type)
    {
        var view = LayoutInflater.From(parent.Context)
            .Inflate(Resource.Layout.viewholder_chip, parent, false);

        return new ChipViewHolder(view);
    }

    private void SetBindings()
    {
        // These values are set once per view creation. The bindings below track values that change
        // later.
        Title = _viewModel.Title;
        _loadingView.Title = _viewModel.LoadingText;
        _noContentView.SetImageResource(Resource.Drawable.ic_no_bids);

        _filterChipsView.Bind(_viewModel.FilterChipCellsViewModel);

        _bindings.Add(this.SetBinding(() => _viewModel.NoContentTitle).WhenSourceChanges(() =>
        {
            _noContentView.SetTitle(_viewModel.NoContentTitle);
        }));

        _bindings.Add(this.SetBinding(() => _viewModel.NoContentText, () => _noContentView.Text));

        // The filter chips are hidden (Gone) when no filters are applied.
        _bindings.Add(this.SetBinding(() => _viewModel.FilterChipCellsViewModel.HasAppliedFilters,
            () => _filterChipsView.Visibility)
            .ConvertSourceToTarget(BindingConverters.VisibilityGoneConverter));

        // HasPaginationError decides whether the footer shows its error and retry state instead of
        // loading.
        _bindings.Add(this.SetBinding(() => _viewModel.HasPaginationError, () => _footerViewHolder.HasError));

        // Each of the four ViewState flags drives a handler that acts only when its flag becomes
        // true, so the flag set last decides which ViewAnimator child is shown.
        _bindings.Add(this.SetBinding(() => _viewModel.ViewState.NoContent).WhenSourceChanges(() =>
            HandleNoProxyBidsBidsVisibilityChanged()));

        _bindings.Add(this.SetBinding(() => _viewModel.ViewState.Loading).WhenSourceChanges(() =>
            HandleLoadingVisibilityChanged()));

        _bindings.Add(this.SetBinding(() => _viewModel.ViewState.Error).WhenSourceChanges(() =>
            HandleErrorVisibilityChanged()));

        _bindings.Add(this.SetBinding(() => _viewModel.ViewState.HasContent).WhenSourceChanges(() =>
            HandleProxyBidsListVisibilityChanged()));

        _bindings.Add(this.SetBinding(() => _viewModel.ShouldDisplaySuspendedBidsBanner).WhenSourceChanges(() =>
            ConfigureBidsBanner()));

        // The footer stays attached while more pages remain to load and is removed once all bids
        // are loaded.
        _bindings.Add(this.SetBinding(() => _viewModel.HasLoadedAllBids).WhenSourceChanges(() => SetupFooter()));

        // The footer texts are copied once here rather than bound, so later changes to them in the
        // view model are not reflected.
        _footerViewHolder.LoadingText = _viewModel.FooterLoadingLabelText;
        _footerViewHolder.ErrorText = _viewModel.FooterErrorLabelText;
        _footerViewHolder.RetryText = _viewModel.FooterRetryLabelText;

        // Each command hookup is stored so OnDestroyView can detach it along with the bindings.
        _eventToCommandInfo.Add(_footerViewHolder.SetDetachableRetryCommand(_viewModel.RetryLoadingPageCommand));
        _eventToCommandInfo.Add(_errorView.SetDetachableCommand(_viewModel.ErrorButtonTappedCommand));
        _eventToCommandInfo.Add(_filterButton.SetDetachableClickCommand(_viewModel.FilterCommand));
        _eventToCommandInfo.Add(_suspendedBidsButton.SetDetachableClickCommand(_viewModel.ViewSuspendedBidsCommand));
    }

    private void SetupFooter()
    {
        // Setting both delegates to null removes the footer from the adapter. Setting them
        // restores it.
        if (!_viewModel.HasLoadedAllBids)
        {
            _recyclerViewAdapter.CreateFooterDelegate = CreateFooter;
            _recyclerViewAdapter.BindFooterDelegate = BindFooter;
        }
        else
        {
            _recyclerViewAdapter.CreateFooterDelegate = null;
            _recyclerViewAdapter.BindFooterDelegate = null;
        }
    }

    /// <summary>
    /// Always returns the shared footer holder, whatever the parent or position.
    /// </summary>
    private RecyclerView.ViewHolder CreateFooter(ViewGroup parent, int position)
    {
        return _footerViewHolder;
    }

    /// <summary>
    /// Left empty because the footer's state comes from the HasError binding and the texts set in
    /// SetBindings.
    /// </summary>
    private void BindFooter(RecyclerView.ViewHolder footerViewHolder)
    {
    }

    /// <summary>
    /// The content state and the empty state share the proxyBidsContentLayout child, and only the
    /// visibility of the recycler or the no-content view tells them apart.
    /// </summary>
    private void HandleProxyBidsListVisibilityChanged()
    {
        if (_viewModel.ViewState.HasContent)
        {
            _viewAnimator.SetDisplayedChildById(Resource.Id.proxyBidsContentLayout);
            _proxyBidsRecyclerView.Visibility = ViewStates.Visible;
            _noContentView.Visibility = ViewStates.Gone;
        }
    }

    /// <summary>
    /// The visibility and all of the banner's texts are refreshed together whenever the display
    /// flag changes.
    /// </summary>
    private void ConfigureBidsBanner()
    {
        _suspendedBidsBanner.Visibility = _viewModel.ShouldDisplaySuspendedBidsBanner ? ViewStates.Visible : ViewStates.Gone;
        _suspendedBidsCount.Text = _viewModel.SuspendedBidsTitleText;
        _suspendedBidsMessage.Text = _viewModel.SuspendedBidsDetailsText;
        _suspendedBidsButton.Text = _viewModel.ViewSuspendedBidsButtonText;
        _suspendedBidsButton.Visibility = _viewModel.ShouldDisplayViewSuspendedBidsButton ? ViewStates.Visible : ViewStates.Gone;
    }

    /// <summary>
    /// The error view's image and texts are filled just before it is shown.
    /// </summary>
    private void HandleErrorVisibilityChanged()
    {
        if (_viewModel.ViewState.Error)
        {
            _errorView.SetImage(Resource.Drawable.imgPoorCoverage);
            _errorView.TitleText = _viewModel.DefaultErrorTitle;
            _errorView.MessageText = _viewModel.DefaultErrorMessage;
            _errorView.ActionButtonText = _viewModel.RetryButtonTitle;

            _viewAnimator.SetDisplayedChildById(Resource.Id.errorView);
        }
    }

    /// <summary>
    /// There is no else branch. When loading ends, one of the other ViewState handlers switches the
    /// displayed child.
    /// </summary>
    private void HandleLoadingVisibilityChanged()
    {
        if (_viewModel.ViewState.Loading)
        {
            _viewAnimator.SetDisplayedChildById(Resource.Id.loadingView);
        }
    }

    private void HandleNoProxyBidsBidsVisibilityChanged()
    {
        if (_viewModel.ViewState.NoContent)
        {
            _viewAnimator.SetDisplayedChildById(Resource.Id.proxyBidsContentLayout);

            _proxyBidsRecyclerView.Visibility = ViewStates.Gone;
            _noContentView.Visibility = ViewStates.Visible;
        }
    }

    private void UpdateFilterButton()
    {
        // The action view is attached only if the menu item exists and has none yet, so repeated
        // resumes reuse the same button while its title is refreshed each time.
        var menuItem = NavigationParent.Toolbar.Menu.FindItem(Resource.Id.filterMenuItem);
        if (menuItem != null && menuItem.ActionView == null)
        {
            menuItem.SetActionView(_filterButton);
        }

        _filterButton.Title = _viewModel.FilterButtonTitle;
    }
}
