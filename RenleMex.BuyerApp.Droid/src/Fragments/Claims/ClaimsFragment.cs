/*
 * Shows a paged list of claims in a ViewAnimator that switches between loading, error and
 * list/no-content children as the view model's ViewState flags become true. The list uses an
 * observing adapter over ClaimCells, with an item-count header and a loading footer. Binding the
 * last cell tells the view model the list reached the bottom, and the footer is removed once
 * HasLoadedAllClaims is true. Filters are edited in a dialog fragment, and its choices return
 * through OnFragmentResult under the key "GenericFilterHomeFragment". Sort/filter state is saved
 * to the bundle as JSON and fed back before ViewDidLoad. The navigation service is set only
 * between OnStart and OnStop.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Lifecycle;
using AndroidX.RecyclerView.Widget;
using GalaSoft.MvvmLight.Helpers;
using System.Collections.Generic;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Claims;
using RenleMex.BuyerApp.Core.ViewModels.Filters;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using BindingConverters = RenleMex.BuyerApp.Droid.Helpers.BindingConverters;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using RenleMex.BuyerApp.Droid.ViewHolders.Claims;
using RenleMex.BuyerApp.Droid.ViewHolders.RalteMex;
using RenleMex.BuyerApp.Droid.ViewHolders.Search;
using RenleMex.BuyerApp.Droid.Views;
using static RenleMex.BuyerApp.Core.ViewModels.Claims.ClaimDetailsViewModel;
using static RenleMex.BuyerApp.Core.ViewModels.Claims.ClaimFiltersViewModel;
using AndroidX.Fragment.App;

namespace RenleMex.BuyerApp.Droid.Fragments.Claims
{
    public class ClaimsFragment : NavigationChildFragment, ClaimsViewModel.INavigationService, Core.Views.Navigation.IVehicleDetailsReportNavigationService, IFragmentResultListener
    {
        /// <summary>
        /// Bundle key for the JSON-serialized GenericSortFilterState written in OnSaveInstanceState
        /// and read in OnCreate.
        /// </summary>
        private const string SortFilterStateBundleKey = "SortFilterState";

        private readonly List<Binding> _bindings = new List<Binding>();
        /// <summary>
        /// Click-to-command links for the filter button, footer retry and error view, detached in
        /// OnDestroyView with the bindings.
        /// </summary>
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        private ClaimsViewModel _viewModel;
        private ViewAnimator _viewAnimator;

        private NoContentView _noContentView;
        private LoadingView _loadingView;
        private ErrorView _errorView;
        private ActionBarFilterButton _filterButton;
        private FilterChipsView _filterChipsView;
        /// <summary>
        /// A single footer holder is inflated in OnCreateView and returned by CreateFooter every
        /// time the adapter asks for a footer.
        /// </summary>
        private LoadingMoreFooterViewHolder _footerViewHolder;

        private RecyclerView _claimsRecyclerView;
        private ObservingPlainRecyclerViewAdapter<ClaimCellViewModel> _claimsRecyclerViewAdapter;

        public static ClaimsFragment NewInstance() => new ClaimsFragment();

        public void NavigateToEmail()
        {
            // Builds a mailto URI from CasErrorEmail; nothing is started when no installed app can
            // handle it.
            var emailIntent = new Android.Content.Intent(Android.Content.Intent.ActionSendto, Android.Net.Uri.Parse("mailto:" + _viewModel.CasErrorEmail));
            if (Activity.CanResolveActivity(emailIntent))
            {
                Activity.StartActivity(emailIntent);
            }
        }

        public void NavigateToClaimDetails(Input input)
        {
            var claimDetailsViewController = ClaimDetailsFragment.NewInstance(input);
            NavigationParent.PresentFragment(claimDetailsViewController, null);
        }

        public void NavigateToReport(Core.Views.Navigation.VehicleDetailsReportViewInput vehicleDetailsReportViewInput)
        {
            (Activity as AndroidX.AppCompat.App.AppCompatActivity).OpenPdf(vehicleDetailsReportViewInput.ReportUri);
        }

        public void NavigateToFilters(ClaimFiltersInput input)
        {
            var genericFilterHomeDialogFragment = GenericFilterHomeFragment.NewInstance(input);
            // The dialog tag matches the result key checked in OnFragmentResult and the key
            // registered in OnCreateView.
            genericFilterHomeDialogFragment.Show(ParentFragmentManager, "GenericFilterHomeFragment");
        }

        /// <summary>
        /// One bundle can carry both keys; dismissal is reported first, then the filters are
        /// deserialized from JSON into a map of string keys to string lists and applied.
        /// </summary>
        public void OnFragmentResult(string key, Bundle bundle)
        {
            if (key == "GenericFilterHomeFragment")
            {
                if (bundle.ContainsKey("isDismissed"))
                {
                    _viewModel.OnFiltersDismissed();
                }

                if (bundle.ContainsKey("filters"))
                {
                    var updatedFilters = bundle.GetFromSerializedJson<Dictionary<string, List<string>>>("filters");
                    _viewModel.OnFiltersApplied(updatedFilters);
                }
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            
            _viewModel = ViewModelProviders.Of(this).Get(DependencyLocator.Current.CreateClaimsViewModel);

            // State is restored only when the fragment is recreated, and before ViewDidLoad, so
            // the first load already uses the restored sort and filters.
            if (savedInstanceState != null)
            {
                var currentState = savedInstanceState.GetFromSerializedJson<GenericSortFilterState>(SortFilterStateBundleKey);
                _viewModel.SetupWithState(currentState);
            }

            _viewModel.ViewDidLoad();

            // Selects the filter menu whose action_filter item UpdateFilterButton later finds in
            // the parent toolbar.
            MenuId = Resource.Menu.filter_menu;
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            
            var currentState = _viewModel.GetCurrentState();
            outState.PutAsSerializedJson(SortFilterStateBundleKey, currentState);
        }
        
        public override void OnStart()
        {
            base.OnStart();
            _viewModel.NavigationService = this;
        }

        public override void OnStop()
        {
            base.OnStop();
            _viewModel.NavigationService = null;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Runs on every resume so the toolbar's filter item gets the custom button and its
            // label shows the current FilterButtonText.
            UpdateFilterButton();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var claimsContainerView = inflater.Inflate(Resource.Layout.fragment_claims, container, false);
            // The layout's root is the ViewAnimator whose children the visibility handlers switch
            // between.
            _viewAnimator = claimsContainerView as ViewAnimator;
            _noContentView = claimsContainerView.FindViewById<NoContentView>(Resource.Id.fragment_claims_no_content_view);
            _loadingView = claimsContainerView.FindViewById<LoadingView>(Resource.Id.fragment_claims_loading_view);
            _errorView = claimsContainerView.FindViewById<ErrorView>(Resource.Id.fragment_claims_error_view);
            // The filter button is created in code, not found in the layout; UpdateFilterButton
            // attaches it to the toolbar.
            _filterButton = new ActionBarFilterButton(Context);
            _filterChipsView = claimsContainerView.FindViewById<FilterChipsView>(Resource.Id.fragment_claims_filter_chips_view);

            _claimsRecyclerView = claimsContainerView.FindViewById<RecyclerView>(Resource.Id.fragment_claims_recyclerview);
            _claimsRecyclerView.SetLayoutManager(new LinearLayoutManager(Context));
            // The adapter observes ClaimCells, so the list changes as the view model adds or
            // removes cells.
            _claimsRecyclerViewAdapter = _viewModel.ClaimCells.GetRecyclerViewAdapter(CreateClaimViewHolder, BindClaimViewHolder);
            _claimsRecyclerView.SetAdapter(_claimsRecyclerViewAdapter);
            _claimsRecyclerView.AddItemDecoration(new TransparentVerticalItemDecoration());
            
            // The footer is inflated with the RecyclerView as parent for layout parameters but not
            // attached; the adapter places it when the footer delegates are set.
            var footerView = LayoutInflater.Inflate(Resource.Layout.grid_loading_footer_item, _claimsRecyclerView, false);
            _footerViewHolder = new LoadingMoreFooterViewHolder(footerView);
            _footerViewHolder.ViewBackground = null;

            // Header delegates must be on the adapter before SetBindings, whose HasLoadedAllClaims
            // binding sets the footer delegates.
            SetupHeader();

            SetBindings();

            // The listener uses this fragment as lifecycle owner; registering again on the next
            // OnCreateView replaces the listener for the same key.
            Activity.SupportFragmentManager.SetFragmentResultListener("GenericFilterHomeFragment", this, this);

            return claimsContainerView;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            
            _bindings.DetachAll();
            _eventToCommandInfo.DetachAll();
            // The adapter is disposed with the view; OnCreateView builds a new one from
            // ClaimCells.
            _claimsRecyclerViewAdapter.SafeDispose();
        }

        private void SetupHeader()
        {
            _claimsRecyclerViewAdapter.CreateHeaderDelegate = CreateHeaderViewHolder;
            _claimsRecyclerViewAdapter.BindHeaderDelegate = BindHeaderViewHolder;
        }

        private RecyclerView.ViewHolder CreateHeaderViewHolder(ViewGroup parent, int type)
        {
            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_count_header_item, parent, false);
            return new ItemCountHeaderViewHolder(view);
        }

        private void BindHeaderViewHolder(RecyclerView.ViewHolder viewHolder)
        {
            (viewHolder as ItemCountHeaderViewHolder).Bind(_viewModel);
        }

        private void BindClaimViewHolder(RecyclerView.ViewHolder viewHolder, ClaimCellViewModel viewModel, int position)
        {
            (viewHolder as ClaimCellViewHolder).Bind(viewModel);

            // Reaching the last cell triggers the bottom notification: with 20 cells, binding
            // position 19 calls OnListScrolledToBottom, and it fires again whenever that cell is
            // rebound.
            if (position == _viewModel.ClaimCells.Count - 1)
            {
                _viewModel.OnListScrolledToBottom();
            }
        }

        private RecyclerView.ViewHolder CreateClaimViewHolder(ViewGroup parent, int viewType)
        {
            var view = LayoutInflater.Inflate(Resource.Layout.item_vehicle_claim, parent, false);
            return new ClaimCellViewHolder(view);
        }

        private void SetBindings()
        {
            Title = _viewModel.Title;
            _loadingView.Title = _viewModel.LoadingText;
            _noContentView.SetImageResource(Resource.Drawable.ic_empty_claimed);

            _filterChipsView.Bind(_viewModel.FilterChipCellsViewModel);

            // The title goes through a callback because NoContentView sets it with a method, not a
            // bindable property.
            _bindings.Add(this.SetBinding(() => _viewModel.NoContentTitle).WhenSourceChanges(() =>
            {
                _noContentView.SetTitle(_viewModel.NoContentTitle);
            }));
            _bindings.Add(this.SetBinding(() => _viewModel.NoContentText, () => _noContentView.Text));
            // The converter turns HasAppliedFilters into a visibility, hiding the chips row as
            // Gone when no filters apply.
            _bindings.Add(this.SetBinding(() => _viewModel.FilterChipCellsViewModel.HasAppliedFilters, () => _filterChipsView.Visibility)
                                .ConvertSourceToTarget(BindingConverters.VisibilityGoneConverter));
            // Each ViewState flag has its own handler, and each handler acts only when its flag is
            // true, so the screen shown follows the flag that last turned true.
            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.NoContent).WhenSourceChanges(HandleNoClaimsVisibilityChanged));
            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.Loading).WhenSourceChanges(HandleLoadingVisibilityChanged));
            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.Error).WhenSourceChanges(HandleErrorVisibilityChanged));
            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.HasContent).WhenSourceChanges(HandleClaimsListVisibilityChanged));
            _bindings.Add(this.SetBinding(() => _viewModel.HasPaginationError, () => _footerViewHolder.HasError));
            // Adds or removes the loading footer whenever HasLoadedAllClaims changes.
            _bindings.Add(this.SetBinding(() => _viewModel.HasLoadedAllClaims).WhenSourceChanges(SetupFooter));

            // Footer texts are set once; HasPaginationError switches the footer between loading
            // and error display.
            _footerViewHolder.LoadingText = _viewModel.FooterLoadingLabelText;
            _footerViewHolder.ErrorText = _viewModel.FooterErrorLabelText;
            _footerViewHolder.RetryText = _viewModel.FooterRetryLabelText;

            _eventToCommandInfo.Add(_filterButton.SetDetachableClickCommand(_viewModel.FilterTappedCommand));
            _eventToCommandInfo.Add(_footerViewHolder.SetDetachableRetryCommand(_viewModel.RetryLoadingPageCommand));
            _eventToCommandInfo.Add(_errorView.SetDetachableCommand(_viewModel.ErrorButtonTappedCommand));
        }

        private void SetupFooter()
        {
            // The footer stays while more claims may load; clearing both delegates removes it
            // after the last page.
            if (!_viewModel.HasLoadedAllClaims)
            {
                _claimsRecyclerViewAdapter.CreateFooterDelegate = CreateFooter;
                _claimsRecyclerViewAdapter.BindFooterDelegate = BindFooter;
            }
            else
            {
                _claimsRecyclerViewAdapter.CreateFooterDelegate = null;
                _claimsRecyclerViewAdapter.BindFooterDelegate = null;
            }
        }

        private RecyclerView.ViewHolder CreateFooter(ViewGroup parent, int position)
        {
            // Returns the shared holder and ignores parent and position, so only one footer view
            // exists.
            return _footerViewHolder;
        }

        private void BindFooter(RecyclerView.ViewHolder footerViewHolder)
        {
            // No-op
        }

        private void HandleClaimsListVisibilityChanged()
        {
            if (_viewModel.ViewState.HasContent)
            {
                // HasContent and NoContent show the same container; inside it, only which of the
                // list and the no-content view is visible differs.
                _viewAnimator.SetDisplayedChildById(Resource.Id.fragment_claims_recyclerview_container);
                _claimsRecyclerView.Visibility = ViewStates.Visible;
                _noContentView.Visibility = ViewStates.Gone;
            }
        }

        private void HandleErrorVisibilityChanged()
        {
            if (_viewModel.ViewState.Error)
            {
                // The locked-account variant shows CasErrorEmail as the button text, while the
                // default variant shows the retry title and links ContactLinkUrl to
                // ContactLinkPlaceholder in the message; both use ErrorButtonTappedCommand.
                if (_viewModel.ShouldDisplayCasErrorView)
                {
                    _errorView.SetImage(Resource.Drawable.ic_error_locked);
                    _errorView.TitleText = _viewModel.CasErrorTitle;
                    _errorView.MessageText = _viewModel.CasErrorMessage;
                    _errorView.ActionButtonText = _viewModel.CasErrorEmail;
                }
                else
                {
                    _errorView.SetImage(Resource.Drawable.ic_error_server);
                    _errorView.TitleText = _viewModel.DefaultErrorTitle;
                    _errorView.MessageText = _viewModel.DefaultErrorMessage;
                    _errorView.AddLinkToMessage(_viewModel.ContactLinkPlaceholder, _viewModel.ContactLinkUrl);
                    _errorView.ActionButtonText = _viewModel.RetryButtonTitle;
                }

                _viewAnimator.SetDisplayedChildById(Resource.Id.fragment_claims_error_view);
            }
        }

        private void HandleLoadingVisibilityChanged()
        {
            if (_viewModel.ViewState.Loading)
            {
                _viewAnimator.SetDisplayedChildById(Resource.Id.fragment_claims_loading_view);
            }
        }

        private void HandleNoClaimsVisibilityChanged()
        {
            if (_viewModel.ViewState.NoContent)
            {
                _viewAnimator.SetDisplayedChildById(Resource.Id.fragment_claims_recyclerview_container);
                _claimsRecyclerView.Visibility = ViewStates.Gone;
                _noContentView.Visibility = ViewStates.Visible;
            }
        }

        private void UpdateFilterButton()
        {
            var filterButtonMenuItem = NavigationParent.Toolbar.Menu.FindItem(Resource.Id.action_filter);
            // The action view is set once; a menu without the filter item is skipped, but the
            // button title is still updated.
            if (filterButtonMenuItem != null && filterButtonMenuItem.ActionView == null)
            {
                filterButtonMenuItem.SetActionView(_filterButton);
            }

            _filterButton.Title = _viewModel.FilterButtonText;
        }
    }
}
