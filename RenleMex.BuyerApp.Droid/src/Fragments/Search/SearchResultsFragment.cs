/*
 * Shows a paged list of vehicle search results and serves as the navigation target for its view
 * model. OnCreate gets a retained view model and gives it the serialized input only once. OnStart
 * and OnStop attach and detach the fragment as the view model's navigation service. OnCreateView
 * builds the list adapter, the count header and the footer, then binds view-model properties and
 * commands to them, and OnDestroyView detaches all of it. Each view-state change picks which
 * ViewAnimator child is visible. Results from the filter editor and the save-search dialog come
 * back through fragment result listeners keyed by class name.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Views.Navigation;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
using RenleMex.BuyerApp.Core.ViewModels.Search;
using static RenleMex.BuyerApp.Core.Views.ViewState;
using Google.Android.Material.Snackbar;
using GalaSoft.MvvmLight.Helpers;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Droid.Activities;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Fragments.VehicleDetails;
using RenleMex.BuyerApp.Droid.Helpers;
using BindingConverters = RenleMex.BuyerApp.Droid.Helpers.BindingConverters;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using RenleMex.BuyerApp.Droid.Views;
using RenleMex.BuyerApp.Droid.ViewHolders.Search;

namespace RenleMex.BuyerApp.Droid.Fragments.Search
{
    /// <summary>
    /// Implements the view model's navigation interfaces so that the view model can trigger screen
    /// changes through this fragment.
    /// </summary>
    public class SearchResultsFragment : NavigationChildFragment, SearchResultsViewModel.INavigationService, IVehicleDetailsNavigationService, IVehicleDetailsReportNavigationService, IVehicleNoteNavigationService, IFragmentResultListener
    {
        /// <summary>
        /// Bundle key for the JSON-serialized SearchResultsInput. It is used both in this
        /// fragment's Arguments and in the result bundle returned by EditFiltersFragment.
        /// </summary>
        private const string ViewInputKey = "SearchResultsInput";
        private const string DialogSaveSearch = "CreateSavedSearch";
        /// <summary>
        /// Key for the range-facet dictionary in the EditFiltersFragment result bundle.
        /// </summary>
        private const string RangeFacetsKey = "RangeFacets";

        private SearchResultsViewModel _viewModel;

        private ViewAnimator _viewAnimator;
        private ErrorView _errorView;
        private LoadingView _loadingView;
        private NoContentView _noContentView;
        private RecyclerView _searchResultsRecyclerView;
        private ImageView _createSavedSearchButton;
        private TextView _sortButton;
        private ActionBarFilterButton _filterButton;

        private TextView _headerCountTextView;
        private View _vehiclesCountHeader;

        /// <summary>
        /// Created once per view and handed to the adapter as its footer whenever footer delegates
        /// are set.
        /// </summary>
        private LoadingMoreFooterViewHolder _footerViewHolder;

        /// <summary>
        /// Each binding and command hookup is collected here so that OnDestroyView can detach them
        /// together.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        private ObservingPlainRecyclerViewAdapter<SearchResultsVehicleCellViewModel> _vehiclesAdapter;

        /// <summary>
        /// Keeps the input in Arguments, so it is still available when Android re-creates the
        /// fragment.
        /// </summary>
        public static SearchResultsFragment NewInstance(SearchResultsInput input)
        {
            var fragment = new SearchResultsFragment();
            var arguments = new Bundle();
            arguments.PutAsSerializedJson(ViewInputKey, input);
            fragment.Arguments = arguments;
            return fragment;
        }

        public void NavigateToVehicleDetails(VehicleDetailsViewInput vehicleDetailsViewInput)
        {
            NavigationParent.PresentFragment(VehicleDetailsFragment.NewInstance(vehicleDetailsViewInput));
        }

        /// <summary>
        /// Opens the report URI as a PDF through the hosting activity instead of pushing a
        /// fragment.
        /// </summary>
        public void NavigateToReport(VehicleDetailsReportViewInput vehicleDetailsReportViewInput)
        {
            (Activity as AppCompatActivity).OpenPdf(vehicleDetailsReportViewInput.ReportUri);
        }

        public void NavigateToVehicleNote(VehicleNoteViewInput vehicleNotesViewInput)
        {
            VehicleNoteActivity.NavigateToVehicleNoteActivity(Activity, vehicleNotesViewInput);
        }

        public void NavigateToSortOptions()
        {
            // The popup lists the view model's SortOptions below the sort button. A pick is
            // reported by position to OnSortOptionSelected.
            new SortOptionsListPopupWindow(Activity, OnSortOptionSelected)
                .ShowPopup(_viewModel.SortOptions, _sortButton);
        }

        public void NavigateToEditFilters(EditFiltersInput input)
        {
            var editFiltersFragment = EditFiltersFragment.NewInstance(input);
            NavigationParent.PresentFragment(editFiltersFragment);
        }

        public void NavigateToSpecCheck(HpiInput input)
        {
            var fragment = VehicleHpiSpecCheckFragment.NewInstance(input);
            NavigationParent.PresentFragment(fragment);
        }

        public void NavigateToEVDetails(EVBatteryGradeDetailsViewModel.Input input)
        {
            // Shown as a dialog on ParentFragmentManager, unlike the screens pushed through
            // NavigationParent.
            var fragment = EVBatteryGradeDetailsFragment.NewInstance(input);
            fragment.Show(ParentFragmentManager, nameof(EVBatteryGradeDetailsFragment));
        }

        public void NavigateToSaveSearch(SaveSearchViewModel.SaveSearchInput saveSearchInput)
        {
            var saveSearchDialogFragment = SaveSearchDialogFragment.NewInstance(saveSearchInput);
            saveSearchDialogFragment.Show(ParentFragmentManager, DialogSaveSearch);
        }

        public void OnFragmentResult(string requestKey, Bundle bundle)
        {
            // Request keys match the class names registered in OnCreateView. Any other key is
            // ignored.
            if (requestKey == nameof(SaveSearchDialogFragment))
            {
                _viewModel.OnSavedSearchFinished();
            }
            else if (requestKey == nameof(EditFiltersFragment))
            {
                // The filter result carries both the updated search input and the range facets,
                // and both go to the view model together.
                var searchResultsInput = bundle.GetFromSerializedJson<SearchResultsInput>(ViewInputKey);
                var facets = bundle.GetFromSerializedJson<Dictionary<string, string>>(RangeFacetsKey);
                _viewModel.OnFiltersApplied(searchResultsInput, facets);
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The provider returns the same view model after a configuration change. The null
            // check on Input therefore makes ViewDidLoad run only on first creation, not on each
            // re-creation.
            _viewModel = ViewModelProviders.Of(this).Get(DependencyLocator.Current.CreateSearchResultsViewModel);

            if(_viewModel.Input == null)
            {
                _viewModel.Input = Arguments.GetFromSerializedJson<SearchResultsInput>(ViewInputKey);
                _viewModel.ViewDidLoad();
            }

            // This menu holds the filter item that UpdateFilterButton later looks up.
            MenuId = Resource.Menu.menu_cars_list;
        }

        public override void OnStart()
        {
            base.OnStart();

            // The view model can navigate only while the fragment is started. OnStop clears this
            // reference again.
            _viewModel.NavigationService = this;
            _viewModel.ViewWillAppear();
        }

        public override void OnStop()
        {
            base.OnStop();

            _viewModel.NavigationService = null;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Re-applies the filter button's action view and visibility each time the fragment
            // resumes.
            UpdateFilterButton();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_search_results, container, false);

            _viewAnimator = view as ViewAnimator;

            // The adapter observes the view model's VehicleList and uses the two delegates below
            // to create and bind rows.
            _vehiclesAdapter = _viewModel.VehicleList.GetRecyclerViewAdapter(
                CreateViewHolder,
                BindViewHolder);

            // Inflated with the app bar as layout parent but not attached. HandleViewStateChanged
            // attaches it through AppBarAdditionalView only in the Content state.
            _vehiclesCountHeader = inflater.Inflate(Resource.Layout.item_results_count, NavigationParent.AppBarLayout, false);

            // Built in code rather than from the menu XML. UpdateFilterButton installs it as the
            // filters item's action view.
            _filterButton = new ActionBarFilterButton(Context);

            _loadingView = view.FindViewById<LoadingView>(Resource.Id.search_results_loading_view);
            _errorView = view.FindViewById<ErrorView>(Resource.Id.search_results_error_view);
            _noContentView = view.FindViewById<NoContentView>(Resource.Id.search_results_no_content);
            _createSavedSearchButton = _vehiclesCountHeader.FindViewById<ImageView>(Resource.Id.searchresults_create_saved_search);

            _sortButton = _vehiclesCountHeader.FindViewById<TextView>(Resource.Id.sort_button);
            _headerCountTextView = _vehiclesCountHeader.FindViewById<TextView>(Resource.Id.results_count_header_left_label);
            _searchResultsRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.search_results_recyclerview);
            _searchResultsRecyclerView.SetLayoutManager(new LinearLayoutManager(Context));
            _searchResultsRecyclerView.SetAdapter(_vehiclesAdapter);
            _searchResultsRecyclerView.AddItemDecoration(new TransparentVerticalItemDecoration());

            // Inflated without being attached. The adapter shows it only while SetupFooter has set
            // the footer delegates.
            var footerView = LayoutInflater.Inflate(Resource.Layout.item_loading_more_footer, _searchResultsRecyclerView, false);
            _footerViewHolder = new LoadingMoreFooterViewHolder(footerView);

            // Bindings refer to every view field assigned above, so this call must come after all
            // of them.
            SetBindings();
                      
            // Registered with this fragment as lifecycle owner, using the same class-name keys
            // checked in OnFragmentResult.
            Activity.SupportFragmentManager.SetFragmentResultListener(nameof(EditFiltersFragment), this, this);
            Activity.SupportFragmentManager.SetFragmentResultListener(nameof(SaveSearchDialogFragment), this, this);

            return view;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();

            // Bindings and command hookups are detached before the adapter is disposed, so none of
            // them act on a disposed adapter.
            _bindings.DetachAll();
            _eventToCommandInfo.DetachAll();

            _vehiclesAdapter.SafeDispose();
        }

        public void DisplaySavedSearchConfirmation(string snackbarMessage)
        {
            // Anchored to the results list with a long duration and a green tint.
            var snackbar = Snackbar.Make(_searchResultsRecyclerView, snackbarMessage, Snackbar.LengthLong);
            snackbar.SetTextColor(Context.GetColorCompat(Resource.Color.snackbar_text));
            snackbar.SetBackgroundTint(Context.GetColorCompat(Resource.Color.green));
            snackbar.Show();
        }

        private void SetBindings()
        {
            // Each change of view state re-runs HandleViewStateChanged, which switches the visible
            // panel.
            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.CurrentState).WhenSourceChanges(HandleViewStateChanged));
            // Selection flows from the adapter into the view model.
            _bindings.Add(this.SetBinding(() => _vehiclesAdapter.SelectedItem, () => _viewModel.SelectedItem));
            _bindings.Add(this.SetBinding(() => _viewModel.LoadingText, () => _loadingView.Title));
            _bindings.Add(this.SetBinding(() => _viewModel.NoVehiclesFoundText, () => _noContentView.Text));
            _bindings.Add(this.SetBinding(() => _viewModel.Title, () => Title));
            // Adds or removes the loading footer when the view model reports that no more pages
            // remain.
            _bindings.Add(this.SetBinding(() => _viewModel.HasLoadedAllVehicles).WhenSourceChanges(SetupFooter));
            _bindings.Add(this.SetBinding(() => _viewModel.HeaderLeftLabelText).WhenSourceChanges(SetupCountLabel));
            _bindings.Add(this.SetBinding(() => _viewModel.SortButtonTitle, () => _sortButton.Text));
            _bindings.Add(this.SetBinding(() => _viewModel.ShouldDisplaySortOptions, () => _sortButton.Visibility).ConvertSourceToTarget(BindingConverters.VisibilityGoneConverter));
            _bindings.Add(this.SetBinding(() => _viewModel.IsSavedSearch).WhenSourceChanges(HandleSaveSearchIconAppearance));
            _bindings.Add(this.SetBinding(() => _viewModel.ShouldDisplaySaveSearchButton).WhenSourceChanges(UpdateSavedSearchButtonVisibility));
            // Switches the footer into its error state when loading the next page fails.
            _bindings.Add(this.SetBinding(() => _viewModel.HasPaginationError, () => _footerViewHolder.HasError));

            // Footer texts are copied once here rather than bound, so later changes to them in the
            // view model are not shown.
            _footerViewHolder.LoadingText = _viewModel.FooterLoadingLabelText;
            _footerViewHolder.ErrorText = _viewModel.FooterErrorLabelText;
            _footerViewHolder.RetryText = _viewModel.FooterRetryButtonText;

            _noContentView.SetImageResource(Resource.Drawable.ic_obrovio_cars);

            // Click commands are wired so each can be detached. The error view and the footer each
            // get their own retry command.
            _eventToCommandInfo.Add(_filterButton.SetDetachableClickCommand(_viewModel.FilterButtonCommand));
            _eventToCommandInfo.Add(_createSavedSearchButton.SetDetachableClickCommand(_viewModel.SaveSearchCommand));
            _eventToCommandInfo.Add(_sortButton.SetDetachableClickCommand(_viewModel.SortButtonCommand));
            _eventToCommandInfo.Add(_errorView.SetDetachableCommand(_viewModel.RetryLoadingSearchResultsCommand));
            _eventToCommandInfo.Add(_footerViewHolder.SetDetachableRetryCommand(_viewModel.RetryLoadingPageCommand));
        }

        private void UpdateFilterButton()
        {
            // The menu item is looked up on the shared parent toolbar. The action view is set only
            // when none exists, so repeated calls do not replace it.
            var item = NavigationParent.Toolbar.Menu.FindItem(Resource.Id.menu_toolbar_filters);

            if (item?.ActionView == null)
            {
                item?.SetActionView(_filterButton);
            }

            // Visibility is updated even if the menu item was not found.
            if (_viewModel.ShouldDisplayFilterButton)
            {
                _filterButton.Visibility = ViewStates.Visible;
                _filterButton.Title = _viewModel.FilterButtonTitle;
                _filterButton.SetImageResource(Resource.Drawable.ic_filter_icon);
            }
            else
            {
                _filterButton.Visibility = ViewStates.Gone;
            }
        }

        private void SetupCountLabel()
        {
            _headerCountTextView.Text = _viewModel.HeaderLeftLabelText;
            // Emphasises the TotalResults portion inside the label text set on the line above.
            _headerCountTextView.BoldSubstring(_viewModel.TotalResults);
        }

        private void UpdateSavedSearchButtonVisibility()
        {
            _createSavedSearchButton.Visibility = _viewModel.ShouldDisplaySaveSearchButton ? ViewStates.Visible : ViewStates.Gone;
        }

        private void HandleSaveSearchIconAppearance()
        {
            // Once the search is saved, the filled star is shown and the button is disabled, so
            // the same search cannot be saved again.
            _createSavedSearchButton.SetImageResource(_viewModel.IsSavedSearch ? Resource.Drawable.ic_star : Resource.Drawable.ic_star_border);
            _createSavedSearchButton.Enabled = !_viewModel.IsSavedSearch;
        }

        private void SetupFooter()
        {
            // Footer delegates stay set while more pages can be loaded. Clearing them makes the
            // adapter drop the footer.
            if (!_viewModel.HasLoadedAllVehicles)
            {
                _vehiclesAdapter.CreateFooterDelegate = CreateFooter;
                _vehiclesAdapter.BindFooterDelegate = BindFooter;
            }
            else
            {
                _vehiclesAdapter.CreateFooterDelegate = null;
                _vehiclesAdapter.BindFooterDelegate = null;
            }
        }

        private void HandleViewStateChanged()
        {
            // The header is cleared on every change and re-added only for Content, so it never
            // lingers over loading, error or empty panels.
            AppBarAdditionalView = null;

            if (_viewModel.ViewState.CurrentState == State.Loading)
            {
                _viewAnimator.SetDisplayedChildById(Resource.Id.search_results_loading_view);
            }
            else if (_viewModel.ViewState.CurrentState == State.Error)
            {
                _viewAnimator.SetDisplayedChildById(Resource.Id.search_results_error_view);
            }
            else if (_viewModel.ViewState.CurrentState == State.NoContent)
            {
                _viewAnimator.SetDisplayedChildById(Resource.Id.search_results_no_content);
            }
            else if (_viewModel.ViewState.CurrentState == State.Content)
            {
                _viewAnimator.SetDisplayedChildById(Resource.Id.search_results_content);
                AppBarAdditionalView = _vehiclesCountHeader;
            }

            // The toolbar and filter button are refreshed after every state change, because their
            // contents can depend on the new state.
            ConfigureToolbar();
            UpdateFilterButton();
        }

        private void BindViewHolder(RecyclerView.ViewHolder viewHolder, SearchResultsVehicleCellViewModel viewModel, int position)
        {
            (viewHolder as SearchResultsItemViewHolder).Bind(viewModel);
            // Binding the last row asks for the next page. For example, with 20 vehicles, binding
            // position 19 calls OnListScrolledToBottom.
            if (position == _viewModel.VehicleList.Count - 1)
            {
                _viewModel.OnListScrolledToBottom();
            }
        }

        private RecyclerView.ViewHolder CreateViewHolder(ViewGroup parent, int position)
        {
            return new SearchResultsItemViewHolder(LayoutInflater.Inflate(Resource.Layout.item_search_results_cell, parent, false));
        }

        private RecyclerView.ViewHolder CreateFooter(ViewGroup parent, int position)
        {
            // Always returns the single shared footer instance instead of inflating a new one.
            return _footerViewHolder;
        }
        
        /// <summary>
        /// The footer's content is driven by bindings and the texts set in SetBindings, so nothing
        /// needs binding per position.
        /// </summary>
        private void BindFooter(RecyclerView.ViewHolder footerViewHolder)
        {
        }

        private void OnSortOptionSelected(AdapterView adapterView, View view, int position, long id)
        {
            // The position indexes the same SortOptions list that was given to the popup.
            _viewModel.SortOptionSelectedCommand.Execute(_viewModel.SortOptions[position]);
        }
    }
}
