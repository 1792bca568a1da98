/*
 * Shows the search filters as grouped facet sections and lets the user open a facet, change it and
 * then show search results. OnCreate rebuilds the view model from JSON input in the fragment
 * arguments, and OnCreateView wires views, bindings and fragment-result listeners to it. The view
 * model navigates through the interface methods here: each facet overload presents a child
 * fragment, whose result comes back through OnFragmentResult under that child's class name and
 * goes back to the view model. The view model holds this fragment as its navigation service only
 * between OnStart and OnStop, and bindings made for a view are detached in OnDestroyView.
 */
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Data;
using RenleMex.BuyerApp.Core.ViewModels.Search;
using RenleMex.BuyerApp.Core.Views.Navigation;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using RenleMex.BuyerApp.Droid.ViewHolders.Search;
using RenleMex.BuyerApp.Droid.Views;
using GalaSoft.MvvmLight.Helpers;
using Org.Ixretix.Stickyheaders;
using System.Collections.Generic;
using System.Linq;
using Button = Android.Widget.Button;
using ViewGroup = Android.Views.ViewGroup;

namespace RenleMex.BuyerApp.Droid.Fragments.Search
{
    public class EditFiltersFragment : NavigationChildFragment,
        EditFiltersViewModel.INavigationService,
        IMultiSelectFacetNavigationService,
        IRangeFacetNavigationService,
        ISearchResultsNavigationService,
        ICheckBoxFacetNavigationService,
        IFragmentResultListener
    {
        /// <summary>
        /// Arguments key for the serialized EditFiltersInput; NewInstance writes it and OnCreate
        /// reads it back.
        /// </summary>
        private const string InputKey = "FiltersInput";
        /// <summary>
        /// Result bundle key for the view model's range display values, posted alongside the search
        /// input.
        /// </summary>
        private const string RangeFacetsKey = "RangeFacets";

        /// <summary>
        /// Set in OnCreate; a non-empty Facets list there is treated as a view model that already
        /// loaded.
        /// </summary>
        private EditFiltersViewModel _viewModel;

        /// <summary>
        /// Shows one child at a time (loading view, error view or facet list), switched by the
        /// three Handle...Changed methods.
        /// </summary>
        private ViewAnimator _rootView;
        private LoadingView _loadingView;
        private NewDesignErrorView _errorView;

        /// <summary>
        /// Inline widgets for a failed count fetch, shown over the list while
        /// HasErrorWhileFetchingCounts is true, separate from the full-screen _errorView.
        /// </summary>
        private TextView _countsErrorText;
        private Button _countsErrorRetryButton;
        private ViewGroup _countsErrorLayout;

        private RecyclerView _facetsRecyclerView;
        private ObservingGroupedRecyclerViewAdapter<FacetGroupViewModel, FacetCellViewModel> _facetsListAdapter;

        private TextView _resetFiltersButton;
        private Button _showSearchResultsButton;

        /// <summary>
        /// Filled in SetBindings and detached in OnDestroyView, so a destroyed view stops receiving
        /// view model updates and button commands.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();
        private readonly List<RenleMex.BuyerApp.Core.Helpers.EventToCommandInfo> _eventToCommandInfo = new List<RenleMex.BuyerApp.Core.Helpers.EventToCommandInfo>();

        /// <summary>
        /// The input goes into the arguments bundle as JSON, so a fragment recreated by the system
        /// can rebuild its view model from it.
        /// </summary>
        public static EditFiltersFragment NewInstance(EditFiltersInput input)
        {
            var fragment = new EditFiltersFragment();

            var bundle = new Bundle();
            bundle.PutAsSerializedJson(InputKey, input);

            fragment.Arguments = bundle;
            return fragment;
        }

        /// <summary>
        /// Each NavigateToFacet overload presents a child whose result is keyed by the child class
        /// name, and OnFragmentResult listens for those keys.
        /// </summary>
        public void NavigateToFacet(MultiSelectFacetInput input)
        {
            var fragment = MultiSelectFacetFragment.NewInstance(input);
            NavigationParent.PresentFragment(fragment);
        }

        public void NavigateToFacet(RangeFacetInput input)
        {
            var fragment = RangeFacetFragment.NewInstance(input);
            NavigationParent.PresentFragment(fragment);
        }

        public void NavigateToFacet(CheckBoxFacetInput input)
        {
            var fragment = CheckBoxFacetFragment.NewInstance(input);
            NavigationParent?.PresentFragment(fragment);
        }

        public void NavigateToSearchResults(SearchResultsInput input)
        {
            // The result is posted before the screen is popped. The results screen must listen on
            // the "EditFiltersFragment" key, and it receives both the search input and the range
            // display values.
            var bundle = new Bundle();
            // These keys and the request key below must match what the results screen reads back.
            bundle.PutAsSerializedJson("SearchResultsInput", input);
            bundle.PutAsSerializedJson(RangeFacetsKey, _viewModel.RangeFacetDisplayValues);
            Activity.SupportFragmentManager.SetFragmentResult("EditFiltersFragment", bundle);
            // Popped last: a popped fragment has no activity.
            NavigationParent.Pop();
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Requires arguments holding InputKey, so the fragment must be made through
            // NewInstance.
            var input = Arguments.GetFromSerializedJson<EditFiltersInput>(InputKey);
            _viewModel = ViewModelProviders.Of(this).Get(() => DependencyLocator.Current.CreateEditFiltersViewModel(input));

            if (_viewModel.Facets.Any() == false)
            {
                _viewModel.ViewDidLoad(); //only load the summary if this is a new view model
            }
        }

        public override void OnStart()
        {
            base.OnStart();

            // Navigation calls reach this fragment only while it is started; OnStop clears the
            // reference again.
            _viewModel.NavigationService = this;
        }

        public override void OnStop()
        {
            base.OnStop();

            _viewModel.NavigationService = null;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot is false because the fragment manager adds the returned view to the
            // container.
            var inflated = inflater.Inflate(Resource.Layout.fragment_edit_filters, container, false);

            NavigationBarTextColorResource = Resource.Color.colorPrimaryText;
            NavigationBarIconColorResource = Resource.Color.colorPrimaryText;

            _rootView = inflated.FindViewById<ViewAnimator>(Resource.Id.rootView);
            _loadingView = inflated.FindViewById<LoadingView>(Resource.Id.loadingView);
            _facetsRecyclerView = inflated.FindViewById<RecyclerView>(Resource.Id.facetsRecyclerView);

            _errorView = inflated.FindViewById<NewDesignErrorView>(Resource.Id.errorView);

            _countsErrorLayout = inflated.FindViewById<ViewGroup>(Resource.Id.errorLayout);
            _countsErrorText = inflated.FindViewById<TextView>(Resource.Id.errorMessageText);
            _countsErrorRetryButton = inflated.FindViewById<Button>(Resource.Id.retryButton);

            // The sectioned adapter places headers and items through this sticky-header layout
            // manager.
            _facetsRecyclerView.SetLayoutManager(new StickyHeaderLayoutManager());
            // Section i is group Facets[i]: its header binds the group Key and its items bind the
            // group's elements. The adapter must exist before SetBindings, which binds its
            // SelectedItem.
            _facetsListAdapter = _viewModel.Facets.GetRecyclerViewAdapter(CreateHeaderViewHolder, BindHeaderViewHolder, CreateItemViewHolder, BindItemViewHolder);
            _facetsRecyclerView.SetAdapter(_facetsListAdapter);
            _facetsRecyclerView.AddItemDecoration(new TransparentVerticalItemDecoration());

            _resetFiltersButton = inflated.FindViewById<TextView>(Resource.Id.resetFiltersButton);
            _showSearchResultsButton = inflated.FindViewById<Button>(Resource.Id.showSearchResultsButton);

            // Runs after every view lookup and the adapter setup, because SetBindings dereferences
            // all of them.
            SetBindings();

            // Passing this as lifecycle owner ties each listener to the fragment's lifecycle; the
            // keys match the checks in OnFragmentResult.
            Activity.SupportFragmentManager.SetFragmentResultListener(nameof(MultiSelectFacetFragment), this, this);
            Activity.SupportFragmentManager.SetFragmentResultListener(nameof(RangeFacetFragment), this, this);
            Activity.SupportFragmentManager.SetFragmentResultListener(nameof(CheckBoxFacetFragment), this, this);

            return inflated;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();

            // Bindings and command handlers are detached before the adapter is disposed.
            _bindings.DetachAll();
            _eventToCommandInfo.DetachAll();

            _facetsListAdapter.SafeDispose();
        }

        /// <summary>
        /// Only the three facet child keys are handled; any other request key is ignored.
        /// </summary>
        public void OnFragmentResult(string requestKey, Bundle bundle)
        {
            if (requestKey == nameof(MultiSelectFacetFragment) ||
                requestKey == nameof(RangeFacetFragment) ||
                requestKey == nameof(CheckBoxFacetFragment))
            {
                // Each facet child is expected to store its choice as JSON under the SelectedFacet
                // key.
                var selectedFacet = bundle.GetFromSerializedJson<SelectedFacet>("SelectedFacet");
                _viewModel.OnFacetSelectionFinished(selectedFacet);
            }
        }

        private void SetBindings()
        {
            Title = _viewModel.Title;

            _loadingView.ApplyNewDesignSystemTheme();
            _loadingView.SetBackgroundColor(Resource.Color.backgroundImages);

            _errorView.SetImage(Resource.Drawable.error_state_icon);
            _errorView.SetBackgroundColor(Resource.Color.backgroundImages);
            _errorView.SetSecondaryButtonVisibility(false);
            
            _errorView.PrimaryButtonText = _viewModel.ErrorButtonTitle;

            _countsErrorRetryButton.Text = _viewModel.RetryFetchingCountsButtonTitle;
            _countsErrorText.Text = _viewModel.RetryFetchingCountsMessage;

            // Each of these three handlers switches the animator only when its flag becomes true
            // and does nothing when it becomes false, so the flag that turned true last decides
            // what is shown.
            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.Loading).WhenSourceChanges(HandleLoadingVisibilityChanged));
            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.Error).WhenSourceChanges(HandleErrorVisibilityChanged));
            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.HasContent).WhenSourceChanges(HandleFacetsListVisibilityChanged));
            // The adapter's SelectedItem is the source and the view model's SelectedFacet the
            // target, so a tapped cell is pushed into the view model.
            _bindings.Add(this.SetBinding(() => _facetsListAdapter.SelectedItem, () => _viewModel.SelectedFacet));

            _bindings.Add(this.SetBinding(() => _viewModel.LoadingFacetsText, () => _loadingView.Title));

            _bindings.Add(this.SetBinding(() => _viewModel.ResetButtonTitle, () => _resetFiltersButton.Text));
            _bindings.Add(this.SetBinding(() => _viewModel.ShowSearchResultsButtonTitle, () => _showSearchResultsButton.Text));
            // Invisible instead of Gone keeps the error strip's space reserved, so the layout does
            // not shift when it appears or disappears.
            _bindings.Add(this.SetBinding(() => _viewModel.HasErrorWhileFetchingCounts, () => _countsErrorLayout.Visibility).ConvertSourceToTarget(visible => visible ? ViewStates.Visible : ViewStates.Invisible));

            // Commands are collected with the bindings so OnDestroyView can detach them as well.
            _eventToCommandInfo.Add(_errorView.SetPrimaryDetachableCommand(_viewModel.RetryLoadingFacetsCommand));
            _eventToCommandInfo.Add(_resetFiltersButton.SetDetachableClickCommand(_viewModel.ResetCommand));
            _eventToCommandInfo.Add(_showSearchResultsButton.SetDetachableCommand(_viewModel.ShowSearchResultsCommand));
            _eventToCommandInfo.Add(_countsErrorRetryButton.SetDetachableClickCommand(_viewModel.RetryFetchingSummaryResultsCommand));
        }

        /// <summary>
        /// groupPosition picks the group and itemPosition the element within it; for example 1 and
        /// 0 bind the first facet of the second group.
        /// </summary>
        private void BindItemViewHolder(SectioningAdapter.ItemViewHolder viewHolder, int groupPosition, int itemPosition, int viewType)
        {
            (viewHolder as FacetCellViewHolder).Bind(_viewModel.Facets[groupPosition][itemPosition]);
        }

        private SectioningAdapter.ItemViewHolder CreateItemViewHolder(ViewGroup parent, int position)
        {
            // Inflated without a parent, so the item root gets no layout params from a parent,
            // unlike headers, which are inflated against parent.
            return new FacetCellViewHolder(LayoutInflater.Inflate(Resource.Layout.recyclerview_item_search_facet, null));
        }

        private void BindHeaderViewHolder(SectioningAdapter.HeaderViewHolder viewHolder, int sectionIndex, int headerUserType)
        {
            (viewHolder as FacetGroupViewHolder).Bind(_viewModel.Facets[sectionIndex].Key);
        }

        private SectioningAdapter.HeaderViewHolder CreateHeaderViewHolder(ViewGroup parent, int position)
        {
            return new FacetGroupViewHolder(LayoutInflater.Inflate(Resource.Layout.recyclerview_header_search_facet, parent, false));
        }

        private void HandleLoadingVisibilityChanged()
        {
            if (_viewModel.ViewState.Loading)
            {
                // Uses the loading view's own Id, while the other two handlers pass resource ids
                // directly.
                _rootView.SetDisplayedChildById(_loadingView.Id);
            }
        }

        private void HandleErrorVisibilityChanged()
        {
            if (_viewModel.ViewState.Error)
            {
                _rootView.SetDisplayedChildById(Resource.Id.errorView);
            }
        }

        private void HandleFacetsListVisibilityChanged()
        {
            if (_viewModel.ViewState.HasContent)
            {
                _rootView.SetDisplayedChildById(Resource.Id.facetsRecyclerView);
            }
        }
    }
}
