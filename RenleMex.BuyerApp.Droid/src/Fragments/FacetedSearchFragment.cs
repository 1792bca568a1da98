/*
 * Shows search facets as a grouped list with sticky headers, driven by a FacetedSearchViewModel,
 * and switches a ViewAnimator between its loading, error and content children as the view model's
 * state flags change. The fragment is the view model's navigation service only between OnStart and
 * OnStop. While it is, it presents a facet editor or the results screen through the navigation
 * root fragment's parent. Facet editors report back through fragment results keyed by their class
 * names, and the listener decodes the SelectedFacet JSON and hands it to the view model. Bindings
 * and command hooks are collected into two lists while the view is built, and are detached
 * together with the adapter when the view is destroyed.
 */
using System.Linq;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Data;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Search;
using RenleMex.BuyerApp.Core.Views.Navigation;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Fragments.Search;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using RenleMex.BuyerApp.Droid.ViewHolders.Search;
using RenleMex.BuyerApp.Droid.Views;
using GalaSoft.MvvmLight.Helpers;
using static RenleMex.BuyerApp.Core.DependencyLocator;
using static RenleMex.BuyerApp.Droid.Extensions.BundleExtensions;
using static RenleMex.BuyerApp.Droid.Extensions.BindingsExtensions;
using Android.Views;
using Android.OS;
using AndroidX.RecyclerView.Widget;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.Lifecycle;
using System.Collections.Generic;
using Org.Ixretix.Stickyheaders;
using static Org.Ixretix.Stickyheaders.SectioningAdapter;

namespace RenleMex.BuyerApp.Droid.Fragments
{
    public class FacetedSearchFragment : Fragment, FacetedSearchViewModel.INavigationService, IMultiSelectFacetNavigationService,
        IRangeFacetNavigationService, ISearchResultsNavigationService, ICheckBoxFacetNavigationService, IFragmentResultListener
    {
        /// <summary>
        /// Filled by SetBindings each time a view is created and detached in OnDestroyView, so
        /// bindings made for a destroyed view stop pushing values into its widgets.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        /// <summary>
        /// Obtained in OnCreate through ViewModelProviders. Facet loading starts there only when
        /// Facets is empty, so a view model that already holds facets is not loaded again.
        /// </summary>
        private FacetedSearchViewModel _viewModel;
        private ViewAnimator _rootView;
        private LoadingView _loadingView;
        private NewDesignErrorView _errorView;
        private RecyclerView _facetsRecyclerView;
        private ObservingGroupedRecyclerViewAdapter<FacetGroupViewModel, FacetCellViewModel> _facetsListAdapter;
        private TextView _countsErrorText;
        private Button _countsErrorRetryButton;
        private ViewGroup _countsErrorLayout;
        private TextView _clearFiltersButton;
        private Button _showSearchResultsButton;

        public static FacetedSearchFragment NewInstance()
        {
            return new FacetedSearchFragment();
        }

        /// <summary>
        /// Does nothing when no navigation root fragment is found. Otherwise the editor is
        /// presented by the root's NavigationParent, and its result comes back through
        /// OnFragmentResult.
        /// </summary>
        public void NavigateToFacet(MultiSelectFacetInput input)
        {
            var navigationRootFragent = this.FindNavigationRootFragment();
            if (navigationRootFragent is not null)
            {
                var fragment = MultiSelectFacetFragment.NewInstance(input);
                navigationRootFragent?.NavigationParent.PresentFragment(fragment);
            }
        }

        public void NavigateToFacet(RangeFacetInput input)
        {
            var navigationRootFragent = this.FindNavigationRootFragment();
            if (navigationRootFragent is not null)
            {
                var fragment = RangeFacetFragment.NewInstance(input);
                navigationRootFragent?.NavigationParent.PresentFragment(fragment);
            }
        }

        public void NavigateToFacet(CheckBoxFacetInput input)
        {
            var navigationRootFragent = this.FindNavigationRootFragment();
            if (navigationRootFragent is not null)
            {
                var fragment = CheckBoxFacetFragment.NewInstance(input);
                navigationRootFragent?.NavigationParent.PresentFragment(fragment);
            }
        }

        /// <summary>
        /// Uses the same lookup as the facet editors: the results screen is presented by the
        /// navigation root's parent, or not at all when there is no root.
        /// </summary>
        public void NavigateToSearchResults(SearchResultsInput input)
        {
            var navigationRootFragent = this.FindNavigationRootFragment();
            if (navigationRootFragent is not null)
            {
                var fragment = SearchResultsFragment.NewInstance(input);
                navigationRootFragent?.NavigationParent.PresentFragment(fragment);
            }
        }

        /// <summary>
        /// Direct route for a finished selection. It feeds the view model exactly as a decoded
        /// fragment result does.
        /// </summary>
        public void OnFacetSelectionFinished(SelectedFacet selectedFacet)
        {
            _viewModel.OnFacetSelectionFinished(selectedFacet);
        }

        /// <summary>
        /// Only the three editor keys registered in OnCreateView are handled, and any other key is
        /// ignored. The bundle must hold the selection as JSON under "SelectedFacet".
        /// </summary>
        public void OnFragmentResult(string requestKey, Bundle bundle)
        {
            if (requestKey == nameof(MultiSelectFacetFragment)
                || requestKey == nameof(RangeFacetFragment)
                || requestKey == nameof(CheckBoxFacetFragment))
            {
                var selectedFacet = bundle.GetFromSerializedJson<SelectedFacet>(key: "SelectedFacet");
                _viewModel.OnFacetSelectionFinished(selectedFacet);
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The factory is passed as a delegate, so it is only invoked when the provider has no
            // view model to return for this fragment.
            _viewModel = Helpers.ViewModelProviders.Of(this).Get(Current.CreateFacetedSearchViewModel);
            if (!_viewModel.Facets.Any())
            {
                _viewModel.ViewDidLoad();
            }
        }

        public override void OnStart()
        {
            base.OnStart();
            // Cleared again in OnStop, so the view model's navigation requests reach this fragment
            // only while it is started.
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
            // Runs on every resume, including when the fragment returns from a facet editor, not
            // just on first display.
            _viewModel?.ViewDidAppear();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_faceted_search, container, attachToRoot: false);

            _rootView = view.FindViewById<ViewAnimator>(Resource.Id.rootView);
            _loadingView = view.FindViewById<LoadingView>(Resource.Id.loadingView);
            _facetsRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.facetsRecyclerView);
            _errorView = view.FindViewById<NewDesignErrorView>(Resource.Id.errorView);
            _countsErrorLayout = view.FindViewById<ViewGroup>(Resource.Id.countsErrorLayout);
            _countsErrorText = view.FindViewById<TextView>(Resource.Id.countsErrorText);
            _countsErrorRetryButton = view.FindViewById<Button>(Resource.Id.countsErrorRetryButton);

            // Groups become sticky section headers and cells become items. The adapter is built
            // from the view model's Facets collection, with the four helper callbacks below
            // creating and binding each kind of holder.
            _facetsRecyclerView.SetLayoutManager(new StickyHeaderLayoutManager());
            _facetsListAdapter = _viewModel.Facets.GetRecyclerViewAdapter(
                CreateHeaderViewHolder,
                BindHeaderViewHolder,
                CreateItemViewHolder,
                BindItemViewHolder);
            _facetsRecyclerView.SetAdapter(_facetsListAdapter);
            _facetsRecyclerView.AddItemDecoration(new TransparentVerticalItemDecoration());
            _clearFiltersButton = view.FindViewById<TextView>(Resource.Id.clearFiltersButton);
            _showSearchResultsButton = view.FindViewById<Button>(Resource.Id.showSearchResultsButton);

            // Must run after every view has been found and the adapter created, because the
            // bindings read _facetsListAdapter and the buttons.
            SetBindings();

            // Registered on the activity's fragment manager with this fragment as lifecycle owner,
            // and keyed by the editor class names that OnFragmentResult checks.
            Activity.SupportFragmentManager.SetFragmentResultListener(nameof(MultiSelectFacetFragment), this, this);
            Activity.SupportFragmentManager.SetFragmentResultListener(nameof(RangeFacetFragment), this, this);
            Activity.SupportFragmentManager.SetFragmentResultListener(nameof(CheckBoxFacetFragment), this, this);

            return view;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();

            // Undoes what OnCreateView and SetBindings set up, so a later OnCreateView starts from
            // fresh bindings and a new adapter.
            _bindings.DetachAll();
            _eventToCommandInfo.DetachAll();
            _facetsListAdapter.SafeDispose();
        }

        /// <summary>
        /// Reuses convertView when one is supplied and inflates a clickable facet row only when it
        /// is null. In both cases only the child text is set.
        /// </summary>
        private View CreateChild(FacetCellViewModel childViewModel, View convertView, ViewGroup parent)
        {
            if (convertView == null)
            {
                convertView = LayoutInflater.From(Activity).Inflate(Resource.Layout.row_clickable_facet_child, root: null, attachToRoot: false);
            }

            var childTextView = convertView.FindViewById<TextView>(Resource.Id.childText);
            childTextView.Text = childViewModel.FacetName;

            return convertView;
        }

        private void SetBindings()
        {
            _loadingView.ApplyNewDesignSystemTheme();
            _loadingView.SetBackgroundColor(Resource.Color.bg_canvas);

            _errorView.SetImage(Resource.Drawable.car_shape);
            _errorView.SetBackgroundColor(Resource.Color.bg_canvas);
            _errorView.SetSecondaryButtonVisibility(false);
            // These titles are assigned once here rather than bound, so changes to them later in
            // the view model are not shown.
            _errorView.PrimaryButtonText = _viewModel.ErrorButtonTitle;

            _countsErrorRetryButton.Text = _viewModel.RetryFetchingCountsButtonTitle;
            _countsErrorText.Text = _viewModel.RetryFetchingCountsMessage;

            // Each state flag has its own callback. A callback switches the animator only when its
            // flag is true, so the displayed child changes when some flag becomes true, never when
            // one becomes false.
            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.Loading)
                .WhenSourceChanges(HandleLoadingVisibilityChanged));

            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.Error)
                .WhenSourceChanges(HandleErrorVisibilityChanged));

            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.HasContent)
                .WhenSourceChanges(HandleFacetsListVisibilityChanged));

            // The adapter's SelectedItem is the source here, so a tapped facet flows into the view
            // model's SelectedFacet.
            _bindings.Add(this.SetBinding(() => _facetsListAdapter.SelectedItem, () => _viewModel.SelectedFacet));
            _bindings.Add(this.SetBinding(() => _viewModel.LoadingFacetsText, () => _loadingView.Title));
            _bindings.Add(this.SetBinding(() => _viewModel.ResetButtonTitle, () => _clearFiltersButton.Text));
            _bindings.Add(this.SetBinding(() => _viewModel.ShowSearchResultsButtonTitle, () => _showSearchResultsButton.Text));
            // Uses Invisible rather than Gone, so the counts error row keeps its space in the
            // layout while hidden.
            _bindings.Add(this.SetBinding(() => _viewModel.HasErrorWhileFetchingCounts, () => _countsErrorLayout.Visibility).ConvertSourceToTarget(
                visible => visible ? ViewStates.Visible : ViewStates.Invisible));

            // Kept in the list so OnDestroyView can unhook these click handlers from the commands.
            _eventToCommandInfo.Add(_errorView.SetPrimaryDetachableCommand(_viewModel.RetryLoadingFacetsCommand));
            _eventToCommandInfo.Add(_showSearchResultsButton.SetDetachableCommand(_viewModel.ShowSearchResultsCommand));
            _eventToCommandInfo.Add(_clearFiltersButton.SetDetachableClickCommand(_viewModel.ResetCommand));
            _eventToCommandInfo.Add(_countsErrorRetryButton.SetDetachableClickCommand(_viewModel.RetryFetchingSummaryResultsCommand));
        }

        #region Facet Adapter Helpers

        /// <summary>
        /// Indexes the view model's groups directly, so positions must match the collection the
        /// adapter was built from. For example, group 1 and item 0 binds the first cell of the
        /// second group. The cast assumes the holder came from CreateItemViewHolder.
        /// </summary>
        private void BindItemViewHolder(ItemViewHolder viewHolder, int groupPosition, int itemPosition, int viewType)
        {
            (viewHolder as FacetCellViewHolder).Bind(_viewModel.Facets[groupPosition][itemPosition]);
        }

        private ItemViewHolder CreateItemViewHolder(ViewGroup parent, int position)
        {
            // Inflated with no parent, so the row's root layout parameters from XML are not
            // applied. Headers, by contrast, are inflated against the parent.
            var view = LayoutInflater.Inflate(Resource.Layout.row_clickable_facet_child, root: null, attachToRoot: false);

            return new FacetCellViewHolder(view);
        }

        /// <summary>
        /// A header shows only its group's Key, and the section index picks the group directly.
        /// </summary>
        private void BindHeaderViewHolder(HeaderViewHolder viewHolder, int sectionIndex, int headerUserType)
        {
            (viewHolder as FacetGroupViewHolder).Bind(_viewModel.Facets[sectionIndex].Key);
        }

        private HeaderViewHolder CreateHeaderViewHolder(ViewGroup parent, int position)
        {
            var view = LayoutInflater.Inflate(Resource.Layout.row_facet_group, parent, attachToRoot: false);

            return new FacetGroupViewHolder(view);
        }

        #endregion

        #region Visibility Binding Callbacks

        /// <summary>
        /// True Loading shows the loading child. When it turns false, this handler leaves whatever
        /// child is currently shown.
        /// </summary>
        private void HandleLoadingVisibilityChanged()
        {
            if (_viewModel.ViewState.Loading)
            {
                _rootView.SetDisplayedChildById(Resource.Id.loadingView);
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
                _rootView.SetDisplayedChildById(Resource.Id.contentView);
            }
        }

        #endregion
    }
}
