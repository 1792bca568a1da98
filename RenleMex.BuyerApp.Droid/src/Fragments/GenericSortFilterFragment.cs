/*
 * Shows a sort-and-filter screen driven by a GenericSortFilterViewModel, which is built from a
 * filter input serialized into the fragment arguments. OnCreate parses that input, creates the
 * view model and restores any saved state. OnCreateView builds a grouped RecyclerView adapter over
 * the view model's facet groups and wires bindings and commands, and OnDestroyView detaches them
 * again. The fragment serves as the view model's navigation service only between OnStart and
 * OnStop, and it forwards facet taps to the parent fragment when that parent implements
 * ISelectFacetFragmentListener. Applied filters leave the screen as a fragment result on the
 * activity's fragment manager.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Content.Res;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.ViewModels.Filters;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.ViewHolders;
using RenleMex.BuyerApp.Droid.ViewHolders.Claims;
using RenleMex.BuyerApp.Droid.Views;
using GalaSoft.MvvmLight.Helpers;
using static Org.Ixretix.Stickyheaders.SectioningAdapter;

namespace RenleMex.BuyerApp.Droid.Fragments
{
    public class GenericSortFilterFragment : Fragment, GenericSortFilterViewModel.INavigationService
    {
        /// <summary>
        /// A parent fragment implements this to receive facet taps. The Navigate methods cast
        /// ParentFragment to it and do nothing when the parent is null or doesn't implement it.
        /// </summary>
        public interface ISelectFacetFragmentListener
        {
            void OnSingleSelectFacetTapped(BaseRadioButtonFacetInput input);

            void OnMultiSelectFacetTapped(BaseMultiselectFacetInput input);

            void OnGroupedMultiselectFacetTapped(BaseGroupedMultiselectFacetInput input);
        }

        /// <summary>
        /// The view model's state is saved under this key in OnSaveInstanceState and read back from
        /// it in OnCreate.
        /// </summary>
        private const string SortFilterStateBundleKey = "SortFilterState";

        /// <summary>
        /// NewInstance writes the JSON input under this key and OnCreate reads it back, so both
        /// must use the same key.
        /// </summary>
        private const string InputKey = "claimsFilterInput";

        /// <summary>
        /// GetItemViewType returns these codes, and CreateFacetViewHolder and BindFacetViewHolder
        /// switch on them. Code 0 is left for cells that match none of them.
        /// </summary>
        private const int FilterItemViewType = 1;

        private const int SortItemViewType = 2;

        /// <summary>
        /// Extra options use the same layout and holder class as sort options. They get a separate
        /// code only so that BindFacetViewHolder casts the cell to GenericExtraOptionCellViewModel.
        /// </summary>
        private const int ExtraItemViewType = 3;

        private GenericSortFilterViewModel _viewModel;

        private ViewAnimator _viewAnimator;

        private LoadingView _loadingView;

        private NoContentView _noContentView;

        private ErrorView _errorView;

        private ImageButton _closeButton;

        private RecyclerView _filterFacetsRecyclerView;

        /// <summary>
        /// Each section is a header showing its group's Key, followed by that group's cells. The
        /// adapter is created in OnCreateView and disposed in OnDestroyView.
        /// </summary>
        private ObservingGroupedRecyclerViewAdapter<GenericFacetGroupViewModel, ISortFilterCellViewModel> _filterFacetsRecyclerViewAdapter;

        private ViewGroup _clearFiltersButtonLayout;

        private TextView _clearFiltersButtonText;

        private Button _applyFiltersButton;

        /// <summary>
        /// Everything SetBindings creates goes into this list and the next one, so that
        /// OnDestroyView can detach all of it.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();

        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        /// <summary>
        /// The same list is handed to every GenericFilterFacetViewHolder the adapter creates. The
        /// fragment never reads it itself.
        /// </summary>
        private List<FacetSelectionView> _viewCache = new List<FacetSelectionView>();

        /// <summary>
        /// The input goes into the Arguments bundle rather than a field, so it is still there when
        /// the system recreates the fragment from its arguments.
        /// </summary>
        public static GenericSortFilterFragment NewInstance(BaseFilterInput input)
        {
            var args = new Bundle();
            args.PutAsSerializedJson(InputKey, input);
			
            return new GenericSortFilterFragment { Arguments = args };
        }

        public void NavigateToMultiSelectFacets(BaseMultiselectFacetInput input)
        {
            (ParentFragment as ISelectFacetFragmentListener)?.OnMultiSelectFacetTapped(input);
        }

        public void NavigateToRadioButtonFacets(BaseRadioButtonFacetInput input)
        {
            (ParentFragment as ISelectFacetFragmentListener)?.OnSingleSelectFacetTapped(input);
        }

        public void NavigateToGroupedMultiselectFacet(BaseGroupedMultiselectFacetInput input)
        {
            (ParentFragment as ISelectFacetFragmentListener)?.OnGroupedMultiselectFacetTapped(input);
        }

        /// <summary>
        /// Passes values chosen on a facet sub-screen back into the view model. The view model
        /// takes the values before the results count, so the argument order differs from this
        /// method's parameters.
        /// </summary>
        public void OnValuesReceived(string currentFacet, int resultsCount, List<String> values)
        {
            _viewModel.OnFiltersApplied(currentFacet, values, resultsCount);
        }

        /// <summary>
        /// The filter dictionary is stored as JSON and the sort option and date range as plain
        /// strings. The bundle is published under the key "GenericSortFilterFragment", so only a
        /// listener registered on the activity's fragment manager with that key receives it.
        /// </summary>
        public void OnFiltersApplied(Dictionary<string, List<string>> filters, string sortOption, string selectedDateRange)
        {
            var result = new Bundle();

            result.PutAsSerializedJson("filters", filters);
            result.PutString("sortOption", sortOption);
            result.PutString("selectedDateRange", selectedDateRange);

            Activity
                .SupportFragmentManager
                .SetFragmentResult("GenericSortFilterFragment", result);
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Arguments must be present, so the fragment has to be created through NewInstance.
            // Without arguments this line throws.
            var input = SortFilterInputParser.ParseFilterInput(Arguments!.GetString(InputKey));
            _viewModel = DependencyLocator.Current.CreateFiltersViewModel(input);
            // Saved state is applied only after ViewDidLoad has run, and only when the fragment is
            // being recreated.
            _viewModel.ViewDidLoad();

            // The `{ }` pattern matches any non-null bundle, so this branch runs only on
            // recreation and never on first creation.
            if (savedInstanceState is { })
            {
                var state = savedInstanceState.GetFromSerializedJson<GenericSortFilterState>(SortFilterStateBundleKey);
                _viewModel.SetupWithState(state);
            }
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            var sortFilterState = _viewModel.GetCurrentState();
            outState.PutAsSerializedJson(SortFilterStateBundleKey, sortFilterState);
        }

        public override void OnStart()
        {
            base.OnStart();
            // OnStop clears the service again. From then until the next OnStart, the view model
            // has no navigation target.
            _viewModel.NavigationService = this;
            _viewModel.ViewWillAppear();
        }

        public override void OnStop()
        {
            base.OnStop();
            _viewModel.NavigationService = null;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.generic_sort_filter_layout, container, false);
            _viewAnimator = view.FindViewById<ViewAnimator>(Resource.Id.generic_sort_filter_layout_animator);
            _loadingView = view.FindViewById<LoadingView>(Resource.Id.loading_view);
            _noContentView = view.FindViewById<NoContentView>(Resource.Id.no_content_view);
            _errorView = view.FindViewById<ErrorView>(Resource.Id.error_view);
            _closeButton = view.FindViewById<ImageButton>(Resource.Id.generic_sort_filter_layout_close_button);

            // The adapter takes four callbacks over FacetViewModels: create header, bind header,
            // create cell and bind cell. ItemViewTypeMapping picks which cell type each view model
            // gets.
            _filterFacetsRecyclerViewAdapter = _viewModel.FacetViewModels
                .GetRecyclerViewAdapter(
                    CreateFacetGroupHeader,
                    BindFacetGroupHeader,
                    CreateFacetViewHolder,
                    BindFacetViewHolder
                );
            _filterFacetsRecyclerViewAdapter.ItemViewTypeMapping = GetItemViewType;

            _filterFacetsRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.generic_sort_filter_layout_recycler_view);
            _filterFacetsRecyclerView.SetLayoutManager(new LinearLayoutManager(Context));
            _filterFacetsRecyclerView.SetAdapter(_filterFacetsRecyclerViewAdapter);

            _clearFiltersButtonLayout = view.FindViewById<ViewGroup>(Resource.Id.generic_sort_filter_layout_clear_all_button);
            _clearFiltersButtonText = view.FindViewById<TextView>(Resource.Id.generic_sort_filter_layout_clear_all_text);
            _applyFiltersButton = view.FindViewById<Button>(Resource.Id.generic_sort_filter_layout_apply_filters_button);

            // SetBindings reads the views and the adapter assigned above, so it has to run after
            // them.
            SetBindings();

            // Closing is handled by the fragment itself rather than by a view model command.
            // Dismiss hands it to the parent fragment.
            _closeButton.Click += Dismiss;

            return view;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            _bindings.DetachAll();
            _eventToCommandInfo.DetachAll();
            // The bindings, including the one that observes the adapter's SelectedItem, are
            // detached before the adapter is disposed.
            _filterFacetsRecyclerViewAdapter.SafeDispose();
        }

        /// <summary>
        /// Requires the parent to be a GenericFilterHomeFragment. With any other parent the `as`
        /// cast yields null and the call throws.
        /// </summary>
        private void Dismiss(object sender, EventArgs e)
        {
            (ParentFragment as GenericFilterHomeFragment).Dismiss();
        }

        private void SetBindings()
        {
            // These texts are copied once. Only the apply button title and the view-state flags
            // below stay live.
            _loadingView.Title = _viewModel.LoadingText;
            _errorView.TitleText = _viewModel.ErrorTitle;
            _errorView.MessageText = _viewModel.ErrorText;
            _noContentView.SetTitle(_viewModel.NoContentTitle);

            _clearFiltersButtonText.Text = _viewModel.ClearAllButtonTitle;

            _bindings.Add(this.SetBinding(() => _viewModel.SeeVehiclesButtonTitle, () => _applyFiltersButton.Text));
            // Each view-state flag switches the ViewAnimator, and each handler acts only when its
            // flag becomes true. The flag that turned true most recently therefore decides which
            // child is shown.
            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.Loading)
                .WhenSourceChanges(HandleLoadingVisibilityChanged));

            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.Error)
                .WhenSourceChanges(HandleErrorVisibilityChanged));

            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.HasContent)
                .WhenSourceChanges(HandleClaimsFiltersVisibilityChanged));

            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.NoContent)
                .WhenSourceChanges(HandleNoContentVisibilityChanged));

            // A tap surfaces as a change of the adapter's SelectedItem, which OnItemTapped passes
            // to ItemTappedCommand.
            _bindings.Add(this.SetBinding(() => _filterFacetsRecyclerViewAdapter.SelectedItem)
                .WhenSourceChanges(OnItemTapped));

            // These command hookups go into their own list so that OnDestroyView can detach them
            // together.
            _eventToCommandInfo.Add(_errorView.SetDetachableCommand(_viewModel.ErrorButtonCommand));
            _eventToCommandInfo.Add(_applyFiltersButton.SetDetachableCommand(_viewModel.ApplyFiltersCommand));
            _eventToCommandInfo.Add(_clearFiltersButtonLayout.SetDetachableClickCommand(_viewModel.ClearAllCommand));
        }

        private void OnItemTapped()
        {
            _viewModel.ItemTappedCommand.Execute(_filterFacetsRecyclerViewAdapter.SelectedItem);
        }

        private void HandleNoContentVisibilityChanged()
        {
            if (_viewModel.ViewState.NoContent)
            {
                _viewAnimator.SetDisplayedChildById(Resource.Id.no_content_view);
            }
        }

        private void HandleClaimsFiltersVisibilityChanged()
        {
            if (_viewModel.ViewState.HasContent)
            {
                _viewAnimator.SetDisplayedChildById(Resource.Id.generic_sort_filter_layout);
            }
        }

        private void HandleErrorVisibilityChanged()
        {
            if (_viewModel.ViewState.Error)
            {
                // The placeholder image is set again each time the error view is shown.
                _errorView.SetImage(Resource.Drawable.error_placeholder);
                _viewAnimator.SetDisplayedChildById(Resource.Id.error_view);
            }
        }

        private void HandleLoadingVisibilityChanged()
        {
            if (_viewModel.ViewState.Loading)
            {
                _viewAnimator.SetDisplayedChildById(Resource.Id.loading_view);
            }
        }

        private void BindFacetGroupHeader(HeaderViewHolder viewHolder, int sectionIndex, int viewType)
        {
            (viewHolder as GenericFacetGroupViewHolder).Bind(_viewModel.FacetViewModels[sectionIndex].Key);
        }

        private HeaderViewHolder CreateFacetGroupHeader(ViewGroup parent, int viewType)
        {
            return new GenericFacetGroupViewHolder(LayoutInflater.Inflate(Resource.Layout.listview_category_header, parent, false));
        }

        private void BindFacetViewHolder(ItemViewHolder viewHolder, int sectionIndex, int itemIndex, int viewType)
        {
            // The section index selects the group and the item index selects the cell within it.
            var viewModel = _viewModel.FacetViewModels[sectionIndex][itemIndex];

            // viewType comes from GetItemViewType for this same cell, so at most one branch
            // matches. A cell of type 0 matches none and is not bound.
            if (viewType == FilterItemViewType)
            {
                (viewHolder as GenericFilterFacetViewHolder).Bind(viewModel as GenericFacetOptionViewModel);
            }

            if (viewType == SortItemViewType)
            {
                (viewHolder as GenericSortOptionViewViewHolder).Bind(viewModel as GenericSortOptionCellViewModel);
            }

            if (viewType == ExtraItemViewType)
            {
                (viewHolder as GenericSortOptionViewViewHolder).Bind(viewModel as GenericExtraOptionCellViewModel);
            }
        }

        /// <summary>
        /// Returns null for any code not listed, including the 0 that GetItemViewType gives unknown
        /// cells.
        /// </summary>
        private ItemViewHolder CreateFacetViewHolder(ViewGroup parent, int viewType)
        {
            switch (viewType)
            {
                case FilterItemViewType:
                    return new GenericFilterFacetViewHolder(LayoutInflater.Inflate(Resource.Layout.listview_generic_filter_facet_item, parent, false), _viewCache);
                case SortItemViewType:
                    return new GenericSortOptionViewViewHolder(LayoutInflater.Inflate(Resource.Layout.listview_generic_sort_option_item, parent, false));
                case ExtraItemViewType:
                    return new GenericSortOptionViewViewHolder(LayoutInflater.Inflate(Resource.Layout.listview_generic_sort_option_item, parent, false));
                default:
                    return null;
            }
        }

        /// <summary>
        /// For example, a GenericSortOptionCellViewModel maps to 2. CreateFacetViewHolder then
        /// inflates the sort option layout and BindFacetViewHolder takes the sort branch.
        /// </summary>
        private int GetItemViewType(ISortFilterCellViewModel viewModel)
        {
            if (viewModel is GenericFacetOptionViewModel)
            {
                return FilterItemViewType;
            }

            if (viewModel is GenericSortOptionCellViewModel)
            {
                return SortItemViewType;
            }

            if (viewModel is GenericExtraOptionCellViewModel)
            {
                return ExtraItemViewType;
            }
            
            return 0;
        }
    }
}
