/*
 * Shows one grouped multi-select facet as a list of values under sticky group headers inside the
 * filter sheet. It is driven by a GenericGroupedMultiSelectFacetViewModel built from JSON input in
 * the arguments. OnCreateView wires up the views, builds a sectioned adapter over the view model's
 * FacetValueCells groups, and binds view-state flags to which ViewAnimator child is shown. The
 * buttons forward to view-model commands. When the view model calls back through
 * INavigationService, the selection is published as a fragment result under this type's name,
 * which the parent GenericFilterHomeFragment handles. Bindings and command hooks are detached in
 * OnDestroyView.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Filters;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.ViewHolders;
using RenleMex.BuyerApp.Droid.ViewHolders.Claims;
using RenleMex.BuyerApp.Droid.Views;
using Google.Android.Material.AppBar;
using GalaSoft.MvvmLight.Helpers;

namespace RenleMex.BuyerApp.Droid.Fragments
{
    public class GenericGroupedMultiSelectFacetFragment : Fragment, GenericGroupedMultiSelectFacetViewModel.INavigationService
    {
        private const string InputKey = "filterFacetInput";
        /// <summary>
        /// Bindings and command hooks are collected here so OnDestroyView can detach them together.
        /// Without that, view-model changes would keep reaching views that no longer exist.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();
        private GenericGroupedMultiSelectFacetViewModel _viewModel;
        private ViewAnimator _viewAnimator;
        private LoadingView _loadingView;
        private ErrorView _errorView;
        private NoContentView _noContentView;
        private ViewGroup _clearFiltersButtonLayout;
        private TextView _clearFiltersButtonText;
        private Button _applyFiltersButton;
        private RecyclerView _recyclerView;
        private ObservingGroupedRecyclerViewAdapter<GenericFacetGroupViewModel, GenericFacetValueViewModel> _facetValuesRecyclerViewAdapter;
        private MaterialToolbar _toolbar;

        /// <summary>
        /// The input is stored as JSON in the arguments, so a fragment recreated by the framework
        /// can parse it again in OnCreate.
        /// </summary>
        public static GenericGroupedMultiSelectFacetFragment NewInstance(BaseGroupedMultiselectFacetInput input)
        {
            var fragment = new GenericGroupedMultiSelectFacetFragment
            {
                Arguments = new Bundle()
            };
            fragment.Arguments.PutAsSerializedJson(InputKey, input);
            return fragment;
        }

        #region INavigationService

        /// <summary>
        /// The keys currentFacet, resultsCount and selectedValues match the keys the parent reads
        /// in OnFragmentResult. The bundle is published on the activity's manager, where the parent
        /// registered its listener.
        /// </summary>
        public void DismissScreenWithSelection(string currentFacet, List<string> selectedValues, int resultsCount)
        {
            var result = new Bundle();
            result.PutString("currentFacet", currentFacet);
            result.PutInt("resultsCount", resultsCount);
            result.PutAsSerializedJson("selectedValues", selectedValues);
            Activity.SupportFragmentManager.SetFragmentResult(nameof(GenericGroupedMultiSelectFacetFragment), result);
        }

        #endregion

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var input = SortFilterInputParser.ParseGroupedMultiSelectInput(Arguments.GetString(InputKey));

            // The view model is created once per fragment instance, before any view exists. A view
            // recreated later binds to the same instance, and ViewDidLoad does not run again.
            _viewModel = DependencyLocator.Current.CreateGenericGroupedMultiSelectFacetViewModel(input);
            _viewModel.ViewDidLoad();
        }

        public override void OnStart()
        {
            base.OnStart();
            // The view model can navigate only while the fragment is started. Between OnStop and
            // the next OnStart it finds NavigationService null.
            _viewModel.NavigationService = this;
        }

        public override void OnStop()
        {
            base.OnStop();
            _viewModel.NavigationService = null;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_generic_multi_facet_selector, container, false);
            _viewAnimator = view.FindViewById<ViewAnimator>(Resource.Id.viewAnimator);
            _loadingView = view.FindViewById<LoadingView>(Resource.Id.loadingView);
            _errorView = view.FindViewById<ErrorView>(Resource.Id.errorView);
            _noContentView = view.FindViewById<NoContentView>(Resource.Id.noContentView);
            // The no-content image is fixed here because the view model supplies only the title
            // and message texts.
            _noContentView.SetImageResource(Resource.Drawable.icn_who_the_firm);

            // The explicit Func casts give the two create method groups definite delegate types
            // for the GetRecyclerViewAdapter call. Headers and items then get separate view
            // holders and bind methods.
            _facetValuesRecyclerViewAdapter = _viewModel.FacetValueCells.GetRecyclerViewAdapter((Func<ViewGroup, int, Org.Ixretix.Stickyheaders.SectioningAdapter.HeaderViewHolder>)CreateHeaderDelegate, BindHeaderDelegate, (Func<ViewGroup, int, Org.Ixretix.Stickyheaders.SectioningAdapter.ItemViewHolder>)CreateFacetViewHolder, BindFacetViewHolder);
            _recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recyclerView);
            _recyclerView.SetLayoutManager(new LinearLayoutManager(Context));
            _recyclerView.SetAdapter(_facetValuesRecyclerViewAdapter);

            _clearFiltersButtonLayout = view.FindViewById<ViewGroup>(Resource.Id.clearFiltersButtonLayout);
            _clearFiltersButtonText = view.FindViewById<TextView>(Resource.Id.clearFiltersButtonText);
            _applyFiltersButton = view.FindViewById<Button>(Resource.Id.applyFiltersButton);
            // The toolbar must be found before SetBindings and the NavigationClick hookup below,
            // because both use it.
            _toolbar = view.FindViewById<MaterialToolbar>(Resource.Id.toolbar);

            (Activity as AppCompatActivity).SetSupportActionBar(_toolbar);
            (Activity as AppCompatActivity).SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            // SetBindings runs after every view field has been assigned, because it reads all of
            // them.
            SetBindings();

            // The toolbar's back arrow goes through the parent, which pops its child back stack
            // without publishing a result.
            _toolbar.NavigationClick += HandleBackPressed;
            return view;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            // Undoes everything SetBindings attached, so a later OnCreateView can bind the new
            // views afresh.
            _bindings.DetachAll();
            _eventToCommandInfo.DetachAll();
        }

        /// <summary>
        /// Here position is the section index, and the header shows that group's Key.
        /// </summary>
        private void BindHeaderDelegate(Org.Ixretix.Stickyheaders.SectioningAdapter.HeaderViewHolder viewHolder, int position, int viewType)
        {
            (viewHolder as GenericFacetGroupViewHolder).Bind(_viewModel.FacetValueCells[position].Key);
        }

        /// <summary>
        /// The position argument is ignored; every header uses the same layout.
        /// </summary>
        private Org.Ixretix.Stickyheaders.SectioningAdapter.HeaderViewHolder CreateHeaderDelegate(ViewGroup parent, int position)
        {
            var view = LayoutInflater.Inflate(Resource.Layout.layout_generic_facet_group_view_holder, parent, false);
            return new GenericFacetGroupViewHolder(view);
        }

        /// <summary>
        /// groupIndex picks the group in FacetValueCells, and itemIndex picks the value inside it.
        /// </summary>
        private void BindFacetViewHolder(Org.Ixretix.Stickyheaders.SectioningAdapter.ItemViewHolder viewHolder, int groupIndex, int itemIndex, int itemType)
        {
            (viewHolder as GenericFacetValueViewHolder).Bind(_viewModel.FacetValueCells[groupIndex][itemIndex]);
        }

        private Org.Ixretix.Stickyheaders.SectioningAdapter.ItemViewHolder CreateFacetViewHolder(ViewGroup parent, int position)
        {
            var view = LayoutInflater.Inflate(Resource.Layout.layout_generic_facet_value_view_holder, parent, false);
            return new GenericFacetValueViewHolder(view);
        }

        /// <summary>
        /// The texts are copied once, since only the four view-state flags are observed for
        /// changes. The commands are hooked to the error view, the apply button and the
        /// clear-filters layout.
        /// </summary>
        private void SetBindings()
        {
            _toolbar.Title = _viewModel.PageTitle;
            _loadingView.Title = _viewModel.LoadingMessage;
            _errorView.TitleText = _viewModel.ErrorTitle;
            _errorView.MessageText = _viewModel.ErrorMessage;
            _noContentView.SetTitle(_viewModel.NoContentTitle);
            _noContentView.Text = _viewModel.NoContentMessage;
            _clearFiltersButtonText.Text = _viewModel.ClearFacetsButtonText;
            _applyFiltersButton.Text = _viewModel.ApplyFacetsButtonText;
            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.Loading).WhenSourceChanges(HandleLoadingVisibilityChanged));
            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.Error).WhenSourceChanges(HandleErrorVisibilityChanged));
            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.HasContent).WhenSourceChanges(HandleFacetsVisibilityChanged));
            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.NoContent).WhenSourceChanges(HandleNoContentVisibilityChanged));
            _eventToCommandInfo.Add(_errorView.SetDetachableCommand(_viewModel.TryAgainCommand));
            _eventToCommandInfo.Add(_applyFiltersButton.SetDetachableCommand(_viewModel.ApplySelectedFacetsCommand));
            _eventToCommandInfo.Add(_clearFiltersButtonLayout.SetDetachableClickCommand(_viewModel.ClearSelectedFacetsCommand));
        }

        /// <summary>
        /// Each of the four visibility handlers acts only when its flag becomes true; a flag
        /// turning false changes nothing. The view animator therefore shows the child for the last
        /// flag that turned true.
        /// </summary>
        private void HandleNoContentVisibilityChanged()
        {
            if (_viewModel.ViewState.NoContent)
            {
                _viewAnimator.SetDisplayedChildById(Resource.Id.noContentView);
            }
        }

        private void HandleFacetsVisibilityChanged()
        {
            if (_viewModel.ViewState.HasContent)
            {
                _viewAnimator.SetDisplayedChildById(Resource.Id.contentLayout);
            }
        }

        private void HandleErrorVisibilityChanged()
        {
            if (_viewModel.ViewState.Error)
            {
                // The error image is set every time the error state is entered, just before that
                // child is shown.
                _errorView.SetImage(Resource.Drawable.img_car_transporter);
                _viewAnimator.SetDisplayedChildById(Resource.Id.errorView);
            }
        }

        private void HandleLoadingVisibilityChanged()
        {
            if (_viewModel.ViewState.Loading)
            {
                _viewAnimator.SetDisplayedChildById(Resource.Id.loadingView);
            }
        }

        private void HandleBackPressed(object sender, AndroidX.AppCompat.Widget.Toolbar.NavigationClickEventArgs e)
        {
            (ParentFragment as GenericFilterHomeFragment).DismissFacets();
        }
    }
}
