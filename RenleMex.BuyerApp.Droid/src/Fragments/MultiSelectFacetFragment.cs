/*
 * Shows a list of facet values that the user can tick, backed by MultiSelectFacetViewModel, and
 * hands the chosen facet back to the screen that opened it. The input arrives as JSON in the
 * fragment arguments. OnCreate gets the view model from a lifecycle-scoped provider, OnCreateView
 * builds the views and bindings, and OnDestroyView tears those bindings down. A ViewAnimator
 * switches between the loading, empty, error and list children as the view model's ViewState flags
 * change. Between OnStart and OnStop the fragment acts as the view model's navigation service,
 * either showing a sort popup or popping itself with a result.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Animation;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Org.Ixretix.Stickyheaders;
using AndroidX.AppCompat.Widget;
using AndroidX.Lifecycle;
using GalaSoft.MvvmLight.Helpers;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Data;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Search;
using RenleMex.BuyerApp.Core.Views.Navigation;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using RenleMex.BuyerApp.Droid.ViewHolders;
using RenleMex.BuyerApp.Droid.ViewHolders.Search;
using RenleMex.BuyerApp.Droid.Views;

namespace RenleMex.BuyerApp.Droid.Fragments
{
    public class MultiSelectFacetFragment : NavigationChildFragment, MultiSelectFacetViewModel.INavigationService
    {
        /// <summary>
        /// NewInstance writes the input under this key and OnCreate reads it back under the same
        /// key.
        /// </summary>
        const string ViewInputKey = nameof(MultiSelectFacetInput);

        /// <summary>
        /// Every binding and command hookup made in SetBindings is collected here, so OnDestroyView
        /// can detach them all when the views go away.
        /// </summary>
        readonly List<GalaSoft.MvvmLight.Helpers.Binding> _bindings = new List<GalaSoft.MvvmLight.Helpers.Binding>();
        readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        MultiSelectFacetViewModel _viewModel;
        NoContentView _emptyView;
        LoadingView _loadingView;
        NewDesignErrorView _errorView;
        TextView _resetFacetsButton;
        Button _applyButton;
        /// <summary>
        /// Holds either the grouped or the plain adapter, as chosen in
        /// ConfigureFacetValuesRecyclerView. Typing it as ISelectable lets SelectedItem be bound
        /// the same way for both.
        /// </summary>
        ISelectable<MultiSelectFacetValueCellViewModel> _recyclerViewAdapter;
        ViewAnimator _rootView;

        /// <summary>
        /// Looked up from the parent toolbar's menu on every access. The item belongs to the sort
        /// menu that OnCreate sets only when sorting is offered, so the lifecycle and event code
        /// reads it only under ShouldDisplaySortOptions.
        /// </summary>
        IMenuItem SortButton => NavigationParent.Toolbar.Menu.FindItem(Resource.Id.sort_grid_button);

        /// <summary>
        /// The input is stored as serialized JSON in the arguments bundle, which Android restores
        /// when it recreates the fragment.
        /// </summary>
        public static MultiSelectFacetFragment NewInstance(MultiSelectFacetInput multiSelectFacetInput)
        {
            var fragment = new MultiSelectFacetFragment();

            var bundle = new Bundle();
            bundle.PutAsSerializedJson(ViewInputKey, multiSelectFacetInput);

            fragment.Arguments = bundle;

            return fragment;
        }

        #region Fragment overrides

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var input = Arguments.GetFromSerializedJson<MultiSelectFacetInput>(ViewInputKey);
            var createdViewModel = false;
            // The factory lambda runs only when the provider has no view model for this fragment
            // yet, and the flag records whether it ran.
            _viewModel = ViewModelProviders.Of(this).Get(() =>
            {
                createdViewModel = true;
                return DependencyLocator.Current.CreateMultiSelectFacetViewModel(input);
            });

            // The sort menu is picked only when the view model offers sorting; every other use of
            // SortButton depends on this choice.
            if (_viewModel.ShouldDisplaySortOptions)
                MenuId = Resource.Menu.search_results_menu;

            // ViewDidLoad runs only when the factory created the view model; a retained view model
            // already holds its data, so loading again would repeat the request.
            if (createdViewModel)
                _viewModel.ViewDidLoad();
        }

        public override void OnStart()
        {
            base.OnStart();

            // The navigation service is set each time the fragment becomes visible and cleared in
            // OnStop, so it is null while the fragment is stopped.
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
            var rootView = inflater.Inflate(Resource.Layout.fragment_multi_select_facet, container, false);

            NavigationBarTextColorResource = Resource.Color.filter_primary_text;
            NavigationBarIconColorResource = Resource.Color.filter_primary_text;

            _rootView = rootView.FindViewById<ViewAnimator>(Resource.Id.switcher);
            var recyclerView = rootView.FindViewById<RecyclerView>(Resource.Id.recycler_view);
            recyclerView.AddItemDecoration(new TransparentVerticalItemDecoration());
            // The adapter choice reads _viewModel.Input, which OnCreate has already set.
            ConfigureFacetValuesRecyclerView(recyclerView);

            _emptyView = rootView.FindViewById<NoContentView>(Resource.Id.empty_state);
            _loadingView = rootView.FindViewById<LoadingView>(Resource.Id.loading_state);
            _errorView = rootView.FindViewById<NewDesignErrorView>(Resource.Id.error_view);
            _applyButton = rootView.FindViewById<Button>(Resource.Id.subscribe_button);
            _resetFacetsButton = rootView.FindViewById<TextView>(Resource.Id.yearOptionsClear);

            // SetBindings must run after the views are found and after the adapter exists. It
            // reads those views, binds _recyclerViewAdapter.SelectedItem, and its SetupFooter
            // handler casts the adapter.
            SetBindings();
            ApplyTheme();

            return rootView;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();

            // Detaching stops the view model from updating views that no longer exist after the
            // view is destroyed.
            _bindings.DetachAll();
            _eventToCommandInfo.DetachAll();
            (_recyclerViewAdapter as ISafeDisposable)?.SafeDispose();
        }

        public override void OnResume()
        {
            base.OnResume();

            // The subscription is added here and removed in OnPause, so exactly one handler is
            // attached while the fragment is resumed. The enabled state is set first because the
            // event only reports later changes.
            if (_viewModel.ShouldDisplaySortOptions)
            {
                SortButton.SetEnabled(_viewModel.SortButtonPressedCommand.CanExecute(null));
                _viewModel.SortButtonPressedCommand.CanExecuteChanged += SortCommandCanExecuteChanged;
            }
        }

        public override void OnPause()
        {
            base.OnPause();

            if (_viewModel.ShouldDisplaySortOptions)
                _viewModel.SortButtonPressedCommand.CanExecuteChanged -= SortCommandCanExecuteChanged;
        }

        public override void MenuItemClick(object sender, AndroidX.AppCompat.Widget.Toolbar.MenuItemClickEventArgs e)
        {
            // The sort item is the only menu item handled; any other item is ignored.
            if (e.Item == SortButton)
                _viewModel.SortButtonPressedCommand.Execute(null);
        }

        #endregion

        #region Facet values recycler view configuration

        void ConfigureFacetValuesRecyclerView(RecyclerView recyclerView)
        {
            // Grouped input uses a sectioning adapter whose headers come from the group keys, laid
            // out by the sticky-header manager. Plain input uses a flat adapter in a vertical
            // list.
            if (_viewModel.Input.IsGrouped)
            {
                _recyclerViewAdapter = _viewModel.GroupedFacetValues.GetRecyclerViewAdapter(CreateHeaderViewHolder,
                                                                                            BindHeaderViewHolder,
                                                                                            CreateCellViewHolder,
                                                                                            BindItemViewHolder);
                recyclerView.SetLayoutManager(new StickyHeaderLayoutManager());
            }
            else
            {
                _recyclerViewAdapter = _viewModel.FacetValues.GetRecyclerViewAdapter(CreateCellViewHolder,
                                                                                     BindCellViewHolder);
                recyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            }

            //Do not remove the cast
            recyclerView.SetAdapter(_recyclerViewAdapter as RecyclerView.Adapter);
        }

        #endregion

        void SetBindings()
        {
            _errorView.SetImage(Resource.Drawable.vector_error_illustration);
            _errorView.SetBackgroundColor(Resource.Color.transparent);
            _errorView.SetSecondaryButtonVisibility(false);
            _errorView.PrimaryButtonText = _viewModel.TryAgainText;

            _emptyView.ApplyNewDesignSystemTheme();
            _emptyView.SetBackgroundColor(Resource.Color.transparent);

            _loadingView.ApplyNewDesignSystemTheme();
            _loadingView.SetBackgroundColor(Resource.Color.transparent);
            _loadingView.Title = _viewModel.LoadingText;

            _applyButton.Text = _viewModel.DoneButtonTitle;

            // Each handler only switches to its own child when its flag becomes true and ignores
            // false, so the shown child follows whichever flag last turned true. For example,
            // Loading true shows the loading view, then HasContent true shows the list, and a
            // later Loading false changes nothing.
            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.Loading).WhenSourceChanges(HandleLoadingVisibilityChanged));
            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.NoContent).WhenSourceChanges(HandleEmptyListVisibilityChanged));
            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.HasContent).WhenSourceChanges(HandleFacetValuesListVisibilityChanged));
            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.Error).WhenSourceChanges(HandleErrorVisibilityChanged));
            _bindings.Add(this.SetBinding(() => _viewModel.ShouldDisplayDisclaimer).WhenSourceChanges(SetupFooter));
            _bindings.Add(this.SetBinding(() => _viewModel.Title, () => Title));
            // Selection flows one way, from the adapter's SelectedItem into the view model's
            // SelectedItem.
            _bindings.Add(this.SetBinding(() => _recyclerViewAdapter.SelectedItem, () => _viewModel.SelectedItem));
            _bindings.Add(this.SetBinding(() => _viewModel.NoFiltersFoundText, () => _emptyView.Text));
            _bindings.Add(this.SetBinding(() => _viewModel.ResetButtonTitle, () => _resetFacetsButton.Text));
            // Commands are wired through detachable helpers and kept in their own list, so
            // OnDestroyView can unhook the clicks as well.
            _eventToCommandInfo.Add(_errorView.SetPrimaryDetachableCommand(_viewModel.RetryLoadingFacetValuesCommand));
            _eventToCommandInfo.Add(_applyButton.SetDetachableClickCommand(_viewModel.DoneTappedCommand));
            _eventToCommandInfo.Add(_resetFacetsButton.SetDetachableClickCommand(_viewModel.ClearSelectedFacetsCommand));
        }

        #region Recycler view helper methods

        void SetupFooter()
        {
            if (_recyclerViewAdapter is ObservingGroupedRecyclerViewAdapter<FacetValueGroupViewModel, MultiSelectFacetValueCellViewModel>)
            {
                //Because of the sticky header library limitations we have to draw the disclaimer angainst the parent (Activity)
                //not the adapter's RecyclerView, so can't create any footer.
                return;
            }

            var shouldAddFooter = _viewModel.ShouldDisplayDisclaimer;
            // In the plain case the adapter is the plain observing adapter. Setting both delegates
            // adds the footer, and clearing both removes it when the disclaimer flag turns false.
            var adapter = _recyclerViewAdapter as ObservingPlainRecyclerViewAdapter<MultiSelectFacetValueCellViewModel>;

            if (shouldAddFooter)
            {
                adapter.CreateFooterDelegate = CreateFooterViewHolder;
                adapter.BindFooterDelegate = BindFooterViewHolder;
            }
            else
            {
                adapter.CreateFooterDelegate = null;
                adapter.BindFooterDelegate = null;
            }
        }

        SectioningAdapter.HeaderViewHolder CreateHeaderViewHolder(ViewGroup parent, int headerUserType)
        {
            return new MultiSelectFacetValueGroupViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_mobile_facet_group_header, parent, false));
        }

        SectioningAdapter.ItemViewHolder CreateCellViewHolder(ViewGroup parent, int type)
        {
            return new CheckableFacetValueViewHolder<MultiSelectFacetValueCellViewModel>(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_mobile_multi_select_facet_value, parent, false));
        }

        RecyclerView.ViewHolder CreateFooterViewHolder(ViewGroup parent, int type)
        {
            return new DisclaimerFooterViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_disclaimer_footer, parent, false));
        }

        void BindHeaderViewHolder(SectioningAdapter.HeaderViewHolder viewHolder, int sectionIndex, int headerUserType)
        {
            (viewHolder as MultiSelectFacetValueGroupViewHolder)?.Bind(_viewModel.GroupedFacetValues[sectionIndex].Key);
        }

        void BindItemViewHolder(SectioningAdapter.ItemViewHolder viewHolder, int groupPosition, int itemPosition, int viewType)
        {
            (viewHolder as CheckableFacetValueViewHolder<MultiSelectFacetValueCellViewModel>)?.Bind(_viewModel.GroupedFacetValues[groupPosition][itemPosition]);
        }

        void BindCellViewHolder(RecyclerView.ViewHolder viewHolder, MultiSelectFacetValueCellViewModel viewModel, int position)
        {
            (viewHolder as CheckableFacetValueViewHolder<MultiSelectFacetValueCellViewModel>)?.Bind(viewModel);
        }

        void BindFooterViewHolder(RecyclerView.ViewHolder viewHolder)
        {
            (viewHolder as DisclaimerFooterViewHolder).DisclaimerText = _viewModel.DisclaimerText;
        }

        #endregion

        #region Event handlers

        void SortCommandCanExecuteChanged(object sender, EventArgs e)
        {
            // Re-reads CanExecute whenever the command reports a change, keeping the toolbar
            // button in step with the view model.
            SortButton.SetEnabled(_viewModel.SortButtonPressedCommand.CanExecute(null));
        }

        void HandleLoadingVisibilityChanged()
        {
            if (_viewModel.ViewState.Loading)
                _rootView.SetDisplayedChildById(Resource.Id.loading_state);
        }

        void HandleEmptyListVisibilityChanged()
        {
            if (_viewModel.ViewState.NoContent)
                _rootView.SetDisplayedChildById(Resource.Id.empty_state);
        }

        void HandleFacetValuesListVisibilityChanged()
        {
            if (_viewModel.ViewState.HasContent)
                _rootView.SetDisplayedChildById(Resource.Id.facetValuesListView);
        }

        void HandleErrorVisibilityChanged()
        {
            if (_viewModel.ViewState.Error)
                _rootView.SetDisplayedChildById(Resource.Id.error_view);
        }

        #endregion

        void ApplyTheme()
        {
            _emptyView.SetImageResource(Resource.Drawable.vector_search_illustration);
        }

        #region Sort options actions

        /// <summary>
        /// Called by the view model through INavigationService. The popup is anchored to the parent
        /// toolbar and aligned to its end edge.
        /// </summary>
        public void NavigateToSortOptions()
        {
            var sortOptionsWindow = new SortOptionsListPopupWindow(Activity, OnSortOptionSelected);
            sortOptionsWindow.SetDropDownGravity((int)GravityFlags.End);

            sortOptionsWindow.ShowPopup(_viewModel.SortOptions, NavigationParent.Toolbar);
        }

        void OnSortOptionSelected(AdapterView adapterView, View view, int position, long id)
        {
            // The position indexes the same SortOptions list that was handed to ShowPopup, so rows
            // and options line up; for example, tapping the third row applies SortOptions[2].
            _viewModel.ApplySortCommand.Execute(_viewModel.SortOptions[position]);
        }

        #endregion

        public void DismissScreenWithSelectedFacet(SelectedFacet selectedFacet)
        {
            // The result is set before the screen is popped (a popped fragment has no activity); the
            // search screen receives the facet under the key "SelectedFacet" with request key
            // "MultiSelectFacetFragment", and both strings must match its listener.
            var bundle = new Bundle();
            // The facet is serialized as JSON, in the same way as the fragment's own input.
            bundle.PutAsSerializedJson("SelectedFacet", selectedFacet);

            Activity.SupportFragmentManager.SetFragmentResult("MultiSelectFacetFragment", bundle);
            NavigationParent.Pop();
        }
    }
}
