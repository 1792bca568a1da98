/*
 * Drives the app's home screen. It shows a vehicle type/make/model search form and three sections
 * (recommended vehicles, tracked vehicles and saved searches) built from a HomeScreenViewModel.
 * OnCreate creates the view model, and OnCreateView finds the views, attaches two horizontal
 * RecyclerViews to view-model collections and registers MvvmLight bindings whose callbacks switch
 * views, section visibility and button state. The fragment is also the view model's navigation
 * service: requests come back through the Navigate methods, which push fragments on
 * NavigationParent, start an activity or defer to HomeActivity. Make and model picks return
 * through the fragment result listener. NavigationService is set in OnStart and cleared in OnStop.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using GalaSoft.MvvmLight.Helpers;
using Google.Android.Flexbox;
using Google.Android.Material.Button;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Data;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Home;
using RenleMex.BuyerApp.Droid.ViewHolders.Home;
using RenleMex.BuyerApp.Core.Views.Navigation;
using static RenleMex.BuyerApp.Core.Views.ViewState;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using Fragment = AndroidX.Fragment.App.Fragment;
using RenleMex.BuyerApp.Core.ViewModels.VehicleLists;
using RenleMex.BuyerApp.Core.ViewModels.Search;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Droid.Helpers;
using Android.Graphics.Drawables;
using RenleMex.BuyerApp.Droid.Fragments.VehicleDetails;
using RenleMex.BuyerApp.Droid.Activities;

namespace RenleMex.BuyerApp.Droid.Fragments.Home
{
	/// <summary>
	/// Serves as the view model's navigation target, the receiver of facet-picker results and the
	/// handler for a repeated tap on the home tab of the bottom navigation.
	/// </summary>
	public class HomeScreenFragment : NavigationChildFragment, HomeScreenViewModel.INavigationService, IFragmentResultListener, HomeActivity.IBottomNavigationViewRefocusListener
	{
		/// <summary>
		/// Takes no arguments and puts nothing in a Bundle, because all state comes from the view
		/// model created in OnCreate.
		/// </summary>
		public static HomeScreenFragment NewInstance()
		{
			return new HomeScreenFragment();
		}
		
		/// <summary>
		/// Pushes the multi-select facet screen. Its choice comes back through OnFragmentResult
		/// under the request key nameof(MultiSelectFacetFragment).
		/// </summary>
		public void NavigateToMakeScreen(MultiSelectFacetInput makeInput)
		{
            NavigationParent.PresentFragment(
                MultiSelectFacetFragment.NewInstance(makeInput));
		}

		/// <summary>
		/// Uses the same fragment type as the make screen. OnFragmentResult tells the two apart by
		/// the returned SelectedFacet.Key, not by the request key.
		/// </summary>
		public void NavigateToModelScreen(MultiSelectFacetInput modelInput)
		{
            NavigationParent.PresentFragment(
                MultiSelectFacetFragment.NewInstance(modelInput));
		}

		/// <summary>
		/// Requires the host activity to be a HomeActivity; the as cast yields null for any other
		/// host and the call then throws.
		/// </summary>
		public void NavigateToSearchResults(SearchResultsInput input)
		{
			(Activity as HomeActivity).NavigateToSearchResults(input);
		}

		/// <summary>
		/// Opens live sale as a separate activity rather than a pushed fragment, so it swaps in the
		/// right-to-left enter and exit animations after starting it.
		/// </summary>
		public void NavigateToLiveSale(LiveSaleViewInput input)
		{
			var intent = LiveSaleActivity.NewIntent(Activity, input);
            Activity.StartActivity(intent);
            Activity.OverrideTransition(Resource.Animation.enter_right_to_left, Resource.Animation.exit_right_to_left, true);
		}
		
		/// <summary>
		/// Hands off to the host HomeActivity, which owns that navigation; the same HomeActivity
		/// precondition as NavigateToSearchResults applies.
		/// </summary>
		public void NavigateToTrackedVehicles()
		{
			(Activity as HomeActivity).NavigateToTrackedVehicles();
		}
		
		/// <summary>
		/// Also delegates to HomeActivity, which needs the same cast to succeed.
		/// </summary>
		public void NavigateToSearchScreen()
		{
			(Activity as HomeActivity).NavigateToSearchScreen();
		}
		
		/// <summary>
		/// Vehicle details stay inside this navigation stack, unlike live sale, which gets its own
		/// activity.
		/// </summary>
		public void NavigateToVehicleDetails(VehicleDetailsViewInput input)
		{
            NavigationParent.PresentFragment(
                VehicleDetailsFragment.NewInstance(input));
        }

	
		/// <summary>
		/// Only the facet picker's key is handled. The bundle holds a SelectedFacet serialized as
		/// JSON under "SelectedFacet", and its Key chooses the view-model call: for example, Key
		/// "Model" reaches OnModelSelected only. Any other Key is ignored.
		/// </summary>
		public void OnFragmentResult(string requestKey, Bundle bundle)
		{
			if (requestKey == nameof(MultiSelectFacetFragment))
			{
				var selectedMake = bundle.GetFromSerializedJson<SelectedFacet>("SelectedFacet");
				
				if (selectedMake.Key == "Make")
				{
					_viewModel.OnMakeSelected(selectedMake);
				}

				if (selectedMake.Key == "Model")
				{
					_viewModel.OnModelSelected(selectedMake);
				}
			}
		}

        /// <summary>
        /// Runs when the home tab is tapped again. It scrolls the content back to the top and asks
        /// the view model for a refresh, passing a null parameter.
        /// </summary>
        public void OnBottomNavigationViewRefocus()
        {
            _mainScrollView.SmoothScrollTo(0, 0);
            _viewModel.TabRefreshCommand.Execute(null);
        }

		/// <summary>
		/// Created once per fragment instance in OnCreate. It is reused across every OnCreateView,
		/// so its state outlives view recreation.
		/// </summary>
		private HomeScreenViewModel _viewModel;

        #region Lifecycle

        /// <summary>
        /// ViewDidLoad runs once per fragment instance here, while ViewDidAppear in OnStart runs on
        /// every start.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Inject view model
            _viewModel = DependencyLocator.Current.CreateHomeScreenViewModel();

            _viewModel.ViewDidLoad();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var fragmentView = inflater.Inflate(Resource.Layout.fragment_home_screen, container, false);
            
            NavigationBarColorResource = Resource.Color.mainBlueColor;
            IsStatusBarDark = true;

            // The root layout is itself a ViewAnimator whose children include the loading view,
            // the error view and the swipe-refresh layout; HandleViewStateChanged switches between
            // them by id.
            _viewAnimator = fragmentView as ViewAnimator;

            // Inflated against the toolbar so it gets the toolbar's layout params, but with attach
            // false, so it is not added to the toolbar here.
            CenteredView = inflater.Inflate(Resource.Layout.merge_home_screen_toolbar_title, NavigationParent.Toolbar, false);

            _loadingView = fragmentView.FindViewById<Views.LoadingView>(Resource.Id.home_screen_loading_view);
            _errorView = fragmentView.FindViewById<Views.ErrorView>(Resource.Id.home_screen_error_view);
            _swipeRefreshLayout = fragmentView.FindViewById<SwipeRefreshLayout>(Resource.Id.home_screen_swipe_refresh_layout);
            _mainScrollView = fragmentView.FindViewById<NestedScrollView>(Resource.Id.home_screen_root_scroll_view);
            _vehicleTypeView = fragmentView.FindViewById<RenleMex.BuyerApp.Droid.Views.VehicleTypeView>(Resource.Id.home_screen_vehicle_type_view);
            _vehicleTypeTitle = fragmentView.FindViewById<TextView>(Resource.Id.home_screen_vehicle_type_value);
            _makeFacetTitle = fragmentView.FindViewById<TextView>(Resource.Id.home_screen_make_value_text_view);
            _modelFacetTitle = fragmentView.FindViewById<TextView>(Resource.Id.home_screen_model_value_text_view);
            _searchHomeButton = fragmentView.FindViewById<MaterialButton>(Resource.Id.home_screen_search_button);

            _recommendedSection = fragmentView.FindViewById<ViewGroup>(Resource.Id.home_screen_recommended_vehicles_section);
            _recommendedSectionTitle = fragmentView.FindViewById<TextView>(Resource.Id.home_screen_recommended_vehicles_section_title);
            _recommendedErrorSection = fragmentView.FindViewById<ViewGroup>(Resource.Id.home_screen_recommended_error_section);
            _recommendedErrorTitle = fragmentView.FindViewById<TextView>(Resource.Id.home_screen_recommended_error_section_text);
            _recommendedErrorMessage = fragmentView.FindViewById<TextView>(Resource.Id.home_screen_recommended_error_section_message);

            _recommendedRecyclerView = fragmentView.FindViewById<RecyclerView>(Resource.Id.home_screen_recommended_vehicles_recyclerview);
            // Horizontal, non-reversed list; the same setup is repeated for the tracked section.
            _recommendedRecyclerView.SetLayoutManager(new LinearLayoutManager(Context, LinearLayoutManager.Horizontal, false));
            // The adapter draws its items from RecommendedVehicleCells and uses the two delegates
            // below to create and bind cells. It must exist before SetBindings, which observes its
            // SelectedItem.
            _recommendedRecyclerViewAdapter = _viewModel.RecommendedVehicleCells.GetRecyclerViewAdapter(
                CreateRecommendedViewHolder,
                BindRecommendedViewHolder);
            _recommendedRecyclerView.SetAdapter(_recommendedRecyclerViewAdapter);
            _recommendedRecyclerView.AddItemDecoration(new TransparentHorizontalItemDecoration());
            
            _trackedSectionTitle = fragmentView.FindViewById<TextView>(Resource.Id.home_screen_tracked_vehicles_section_title);
            _trackedErrorSection = fragmentView.FindViewById<ViewGroup>(Resource.Id.home_screen_tracked_error_section);
            _trackedErrorTitle = fragmentView.FindViewById<TextView>(Resource.Id.home_screen_tracked_error_section_text);
            _trackedErrorMessage = fragmentView.FindViewById<TextView>(Resource.Id.home_screen_tracked_error_section_message);
            _trackedNoContentSection = fragmentView.FindViewById<ViewGroup>(Resource.Id.home_screen_tracked_no_content_section);
            _trackedNoContentMessage = fragmentView.FindViewById<TextView>(Resource.Id.home_screen_tracked_no_content_text);
            _trackedNoContentButton = fragmentView.FindViewById<TextView>(Resource.Id.home_screen_tracked_no_content_button);
            
            _trackedRecyclerView = fragmentView.FindViewById<RecyclerView>(Resource.Id.home_screen_tracked_vehicles_section_recyclerview);
            _trackedRecyclerView.SetLayoutManager(new LinearLayoutManager(Context, LinearLayoutManager.Horizontal, false));
            _trackedRecyclerViewAdapter = _viewModel.TrackedVehicleCells.GetRecyclerViewAdapter(
                CreateTrackedViewHolder,
                BindTrackedViewHolder);
            // Only the tracked adapter gets footer delegates, so only that list can show the
            // HomeTrackedFooterViewHolder footer.
            _trackedRecyclerViewAdapter.CreateFooterDelegate = CreateFooterViewHolder;
            _trackedRecyclerViewAdapter.BindFooterDelegate = BindFooterViewHolder;
            _trackedRecyclerView.SetAdapter(_trackedRecyclerViewAdapter);
            _trackedRecyclerView.AddItemDecoration(new TransparentHorizontalItemDecoration());
            
            _savedSearchSectionTitle = fragmentView.FindViewById<TextView>(Resource.Id.home_screen_saved_searches_section_title);
            _savedSearchesRootView = fragmentView.FindViewById<FlexboxLayout>(Resource.Id.home_screen_saved_searches_list_root);
            _savedSearchesErrorView = fragmentView.FindViewById<ViewGroup>(Resource.Id.home_screen_saved_searches_section_error_section);
            _savedSearchErrorTitle = fragmentView.FindViewById<TextView>(Resource.Id.home_screen_saved_searches_section_error_section_text);
            _savedSearchErrorMessage = fragmentView.FindViewById<TextView>(Resource.Id.home_screen_saved_searches_section_error_section_message);
            _savedSearchesNoContentView = fragmentView.FindViewById<ViewGroup>(Resource.Id.home_screen_saved_searches_section_no_content_view);
            _savedSearchesNoContentMessage = fragmentView.FindViewById<TextView>(Resource.Id.home_screen_saved_searches_section_no_content_text);
            _savedSearchesNoContentButton = fragmentView.FindViewById<TextView>(Resource.Id.home_screen_saved_searches_section_no_content_button);

            // Must follow every FindViewById and adapter setup above, because the bindings read
            // those fields right away.
            SetBindings();

            SetupRefresh();

            // The key must match the one the facet picker posts its result under. Passing this
            // fragment as the lifecycle owner ties delivery to its lifecycle.
            Activity.SupportFragmentManager.SetFragmentResultListener(
                nameof(MultiSelectFacetFragment),
                this,
                this);

            return fragmentView;
        }

		public override void OnStart()
        {
            base.OnStart();

            _viewModel.ViewDidAppear();

            // Set after ViewDidAppear, so anything the view model does inside ViewDidAppear cannot
            // navigate through this fragment yet.
            _viewModel.NavigationService = this;
        }

		public override void OnStop()
		{
            base.OnStop();

			// Cleared so that a stopped fragment no longer receives navigation requests.
			_viewModel.NavigationService = null;
        }

		/// <summary>
		/// The conditional cast skips holders that are not footers. The footer gets the whole
		/// screen view model rather than a cell view model.
		/// </summary>
		private void BindFooterViewHolder(RecyclerView.ViewHolder viewHolder)
		{
            (viewHolder as HomeTrackedFooterViewHolder)?.Bind(_viewModel);
		}
		
		/// <summary>
		/// Inflates with the parent's context and attach false, leaving attachment to the
		/// RecyclerView.
		/// </summary>
		private RecyclerView.ViewHolder CreateFooterViewHolder(ViewGroup parent, int viewType)
		{
			return new HomeTrackedFooterViewHolder(LayoutInflater
                .From(parent.Context).Inflate(
                    Resource.Layout.view_home_screen_tracked_vehicle_footer_cell, 
                    parent, 
                    false));
		}

        /// <summary>
        /// Binds the swipe layout's Refresh event to SwipeRefreshCommand. The spinner is stopped
        /// elsewhere, by OnRefreshStateChanged following ContentRefreshing.
        /// </summary>
        private void SetupRefresh() => _swipeRefreshLayout.SetCommand(
            nameof(_swipeRefreshLayout.Refresh),
            _viewModel.SwipeRefreshCommand);

        /// <summary>
        /// Texts assigned directly here are copied once, so later changes to those view-model
        /// properties will not show. Values that change are bound with SetBinding and kept in
        /// _bindings, and click handlers are kept in _eventToCommandInfo, so these objects stay
        /// referenced for the fragment's life.
        /// </summary>
        private void SetBindings()
        {
            _swipeRefreshLayout.SetColorSchemeResources(Resource.Color.mainBlueColor);
            // The pull distance is in pixels, not density-independent units.
            _swipeRefreshLayout.SetDistanceToTriggerSync(100);

            _loadingView.Title = _viewModel.LoadingText;
            
            // Forwards the picked vehicle type to the view model as the command parameter.
            _vehicleTypeView.OnVehicleTypeSelected = type => _viewModel.ChangeVehicleTypeCommand.Execute(type);
            
            _recommendedSectionTitle.Text = _viewModel.RecommendedSectionTitle;
            _recommendedErrorTitle.Text = _viewModel.SectionErrorTitle;
            _recommendedErrorMessage.Text = _viewModel.SectionErrorText;
            
            _trackedSectionTitle.Text = _viewModel.TrackedSectionTitle;
            _trackedNoContentMessage.Text = _viewModel.NoTrackedVehiclesText;
            _trackedNoContentButton.Text = _viewModel.NoTrackedVehiclesButtonText;
            _trackedErrorTitle.Text = _viewModel.SectionErrorTitle;
            _trackedErrorMessage.Text = _viewModel.SectionErrorText;
            
            _savedSearchSectionTitle.Text = _viewModel.SavedSearchSectionTitle;
            _savedSearchErrorTitle.Text = _viewModel.SectionErrorTitle;
            _savedSearchErrorMessage.Text = _viewModel.SectionErrorText;
            _savedSearchesNoContentMessage.Text = _viewModel.NoSavedSearchesText;
            _savedSearchesNoContentButton.Text = _viewModel.NoSavedSearchesButtonText;
            
            _bindings.Add(this.SetBinding(
                    () => _viewModel.MakeText)
                .WhenSourceChanges(() =>
                {
                    OnMakeTextChanged();
                }));

            _bindings.Add(this.SetBinding(
                    () => _viewModel.ModelText)
                .WhenSourceChanges(() =>
                {
                   OnModelTextChanged();
                }));

            // Keeps the vehicle type selector in step when the filter changes from the view
            // model's side.
            _bindings.Add(this.SetBinding(
                    () => _viewModel.SelectedVehicleTypeFilter)
                .WhenSourceChanges(() 
                    => _vehicleTypeView.SetSelectedButton(_viewModel.SelectedVehicleTypeFilter.Type)));
            
            // Negated one-way binding: NoContent true gives Enabled false.
            // OnSummarySearchStateChanged also sets Enabled, together with the icon.
            _bindings.Add(this.SetBinding(
                    () => _viewModel.SummarySearchResultsViewState.NoContent,
                    () => _searchHomeButton.Enabled,
                    BindingMode.OneWay)
                .ConvertSourceToTarget(RenleMex.BuyerApp.Core.Helpers.BindingConverters.BooleanNegationConverter));

            _bindings.Add(this.SetBinding(
                    () => _viewModel.SummarySearchResultsViewState.CurrentState)
                .WhenSourceChanges(() =>
                {
                    OnSummarySearchStateChanged();
                }));
            
            // Uses the default binding mode, copying the vehicle type text into the label.
            _bindings.Add(this.SetBinding(
                () => _viewModel.SelectedVehicleTypeFilter.VehicleTypeText,
                () => _vehicleTypeTitle.Text));

            _bindings.Add(this.SetBinding(
                () => _viewModel.SearchButtonTitle,
                () => _searchHomeButton.Text));

            // Turns the flag into a View visibility through the converter, hiding the whole
            // recommended section when it is off.
            _bindings.Add(this.SetBinding(
                    () => _viewModel.ShouldDisplayRecommendationsSection,
                    () => _recommendedSection.Visibility,
                    BindingMode.OneWay)
                .ConvertSourceToTarget(RenleMex.BuyerApp.Droid.Helpers.BindingConverters.VisibilityGoneConverter));

            // ContentRefreshing drives the pull-to-refresh spinner, including turning it off after
            // a refresh finishes.
            _bindings.Add(this.SetBinding(
                    () => _viewModel.ContentRefreshing)
                .WhenSourceChanges(() =>
                {
                    OnRefreshStateChanged();
                }));

            // Tapping a cell sets the adapter's SelectedItem. Watching that property turns the tap
            // into a view-model command.
            _bindings.Add(this.SetBinding(
                    () => _trackedRecyclerViewAdapter.SelectedItem)
                .WhenSourceChanges(() =>
                {
                    OnTrackedItemTapped();
                }));

            _bindings.Add(this.SetBinding(
                    () => _recommendedRecyclerViewAdapter.SelectedItem)
                .WhenSourceChanges(() =>
                {
                    OnRecommendedItemTapped();
                }));

            // Fires when the SavedSearchCells property itself is replaced, and rebuilds the saved
            // search chips from the new list.
            _bindings.Add(this.SetBinding(
                    () => _viewModel.SavedSearchCells)
                .WhenSourceChanges(() =>
                {
                    AddSavedSearches();
                }));

            // Each of the three sections follows its own view state, so one section can show an
            // error while the others show content.
            _bindings.Add(this.SetBinding(
                    () => _viewModel.RecommendedVehiclesViewState.CurrentState)
                .WhenSourceChanges(() =>
                {
                    UpdateRecommendedVehiclesSectionViewState();
                }));

            _bindings.Add(this.SetBinding(
                    () => _viewModel.TrackedVehiclesViewState.CurrentState)
                .WhenSourceChanges(() =>
                {
                    UpdateTrackedVehiclesSectionViewState();
                }));

            _bindings.Add(this.SetBinding(
                    () => _viewModel.SavedSearchesViewState.CurrentState)
                .WhenSourceChanges(() =>
                {
                    UpdateSavedSearchesSectionViewState();
                }));

            // The overall home state chooses which ViewAnimator child is displayed.
            _bindings.Add(this.SetBinding(
                    () => _viewModel.HomeViewState.CurrentState)
                .WhenSourceChanges(()
                =>
                {
                    HandleViewStateChanged();
                }));

            // Negated so that ShouldDisableMakeFacet true disables the make field; the model field
            // below works the same way.
            _bindings.Add(this.SetBinding(
                    () => _viewModel.ShouldDisableMakeFacet,
                    () => _makeFacetTitle.Enabled,
                    BindingMode.OneWay)
                .ConvertSourceToTarget(RenleMex.BuyerApp.Core.Helpers.BindingConverters.BooleanNegationConverter));
            
            _bindings.Add(this.SetBinding(
                    () => _viewModel.ShouldDisableModelFacet,
                    () => _modelFacetTitle.Enabled,
                    BindingMode.OneWay)
                .ConvertSourceToTarget(RenleMex.BuyerApp.Core.Helpers.BindingConverters.BooleanNegationConverter));
            
            // Click-to-command hookups are detachable and kept in _eventToCommandInfo, next to the
            // bindings.
            _eventToCommandInfo.Add(
                _makeFacetTitle.SetDetachableClickCommand(
                    _viewModel.OpenMakeCommand));
            
            _eventToCommandInfo.Add(
                _modelFacetTitle.SetDetachableClickCommand(
                    _viewModel.OpenModelCommand));
            
            _eventToCommandInfo.Add(
                _searchHomeButton.SetDetachableClickCommand(
                    _viewModel.ViewSearchResultsCommand));
            
            _eventToCommandInfo.Add(
                _trackedNoContentButton.SetDetachableClickCommand(
                    _viewModel.NoTrackedVehicleTappedCommand));
            
            _eventToCommandInfo.Add(
                _savedSearchesNoContentButton.SetDetachableClickCommand(
                    _viewModel.NoSavedSearchesTappedCommand));
            
            // The full-screen error view retries through TryAgainCommand.
            _eventToCommandInfo.Add(
                _errorView.SetDetachableCommand(_viewModel.TryAgainCommand));
        }
        
        /// <summary>
        /// With no summary results, the button is disabled and its icon removed. Otherwise it is
        /// enabled, and the forward arrow is set only when the icon is missing, so repeat state
        /// changes do not reload the drawable. The Enabled checks skip redundant assignments.
        /// </summary>
        private void OnSummarySearchStateChanged()
        {
            if (_viewModel.SummarySearchResultsViewState.NoContent)
            {
                if (_searchHomeButton.Enabled)
                {
                    _searchHomeButton.Enabled = false;
                }

                _searchHomeButton.Icon = null;
                
                return;
            }
            
            if (!_searchHomeButton.Enabled)
            {
                _searchHomeButton.Enabled = true;
            }

            if (_searchHomeButton.Icon == null)
            {
                _searchHomeButton.SetIconResource(Resource.Drawable.baseline_arrow_forward_24);
            }
        }

        private void OnMakeTextChanged()
        {
            _makeFacetTitle.Text = _viewModel.MakeText;
        }
        
        private void OnModelTextChanged()
        {
            _modelFacetTitle.Text = _viewModel.ModelText;
        }

        /// <summary>
        /// NoContent maps to the loading view, not an empty-state view. Error shows the error view
        /// and Content shows the swipe-refresh content. Any other state leaves the current child
        /// displayed.
        /// </summary>
        private void HandleViewStateChanged()
        {
            if (_viewModel.HomeViewState.CurrentState == State.NoContent)
            {
                _viewAnimator.SetDisplayedChildById(Resource.Id.home_screen_loading_view);

                return;
            }

            if (_viewModel.HomeViewState.CurrentState == State.Error)
            {
                _viewAnimator.SetDisplayedChildById(Resource.Id.home_screen_error_view);

                return;
            }

            if (_viewModel.HomeViewState.CurrentState == State.Content)
            {
                _viewAnimator.SetDisplayedChildById(Resource.Id.home_screen_swipe_refresh_layout);
            }
        }

        /// <summary>
        /// The list shows only with content and the error block only on error. In the no-content
        /// case both stay gone and only the section title remains.
        /// </summary>
        private void UpdateRecommendedVehiclesSectionViewState()
        {
            _recommendedRecyclerView.Visibility = _viewModel.RecommendedVehiclesViewState.HasContent
                ? ViewStates.Visible
                : ViewStates.Gone;

            _recommendedErrorSection.Visibility = _viewModel.RecommendedVehiclesViewState.Error
                ? ViewStates.Visible
                : ViewStates.Gone;
        }

        /// <summary>
        /// Three-way switch. For example, in the Error state HasContent and NoContent are false, so
        /// the list and the no-content block are gone and the error block is visible; in the
        /// NoContent state only the no-content block shows.
        /// </summary>
        private void UpdateTrackedVehiclesSectionViewState()
        {
            _trackedRecyclerView.Visibility = _viewModel.TrackedVehiclesViewState.HasContent
                ? ViewStates.Visible
                : ViewStates.Gone;

            _trackedNoContentSection.Visibility = _viewModel.TrackedVehiclesViewState.HasContent ||
                _viewModel.TrackedVehiclesViewState.Error
                ? ViewStates.Gone
                : ViewStates.Visible;

            _trackedErrorSection.Visibility = _viewModel.TrackedVehiclesViewState.NoContent ||
                _viewModel.TrackedVehiclesViewState.HasContent
                ? ViewStates.Gone
                : ViewStates.Visible;
        }

        /// <summary>
        /// Uses the same three-way rule as the tracked section, with the FlexboxLayout of saved
        /// search chips standing in for the list.
        /// </summary>
        private void UpdateSavedSearchesSectionViewState()
        {
            _savedSearchesRootView.Visibility = _viewModel.SavedSearchesViewState.HasContent
                ? ViewStates.Visible
                : ViewStates.Gone;

            _savedSearchesErrorView.Visibility = _viewModel.SavedSearchesViewState.HasContent ||
                _viewModel.SavedSearchesViewState.NoContent
                ? ViewStates.Gone
                : ViewStates.Visible;

            _savedSearchesNoContentView.Visibility = _viewModel.SavedSearchesViewState.HasContent ||
                _viewModel.SavedSearchesViewState.Error
                ? ViewStates.Gone
                : ViewStates.Visible;
        }

        /// <summary>
        /// The null check keeps a SelectedItem reset to null, which also fires the binding, from
        /// running the command.
        /// </summary>
        private void OnRecommendedItemTapped()
        {
            if (_recommendedRecyclerViewAdapter.SelectedItem != null)
            {
                _viewModel.RecommendedVehicleTappedCommand.Execute(_recommendedRecyclerViewAdapter.SelectedItem);
            }
        }

        /// <summary>
        /// Same guard as the recommended list, here for tracked vehicle taps.
        /// </summary>
        private void OnTrackedItemTapped()
        {
            if (_trackedRecyclerViewAdapter.SelectedItem != null)
            {
                _viewModel.TrackedVehicleTappedCommand.Execute(_trackedRecyclerViewAdapter.SelectedItem);
            }
        }

        /// <summary>
        /// Mirrors the view model's flag onto the spinner, both to start it and to stop it.
        /// </summary>
        private void OnRefreshStateChanged()
        {
            _swipeRefreshLayout.Refreshing = _viewModel.ContentRefreshing;
        }

        /// <summary>
        /// Recommended and tracked cells share one holder type and layout. They inflate through the
        /// fragment's LayoutInflater rather than the parent's context.
        /// </summary>
        private RecyclerView.ViewHolder CreateRecommendedViewHolder(ViewGroup parent, int viewType)
        {
            return new HomeTrackedVehicleViewHolder(LayoutInflater.Inflate(Resource.Layout.view_home_screen_vehicle_cell, parent, false));
        }

        private void BindRecommendedViewHolder(RecyclerView.ViewHolder viewHolder, VehicleCellViewModel viewModel, int position)
        {
            (viewHolder as HomeTrackedVehicleViewHolder).Bind(viewModel);
        }

        private RecyclerView.ViewHolder CreateTrackedViewHolder(ViewGroup parent, int viewType)
        {
            return new HomeTrackedVehicleViewHolder(LayoutInflater.Inflate(Resource.Layout.view_home_screen_vehicle_cell, parent, false));
        }

        private void BindTrackedViewHolder(RecyclerView.ViewHolder viewHolder, VehicleCellViewModel viewModel, int position)
        {
            (viewHolder as HomeTrackedVehicleViewHolder).Bind(viewModel);
        }

        /// <summary>
        /// Reuses child views instead of clearing the root. The loop relies on the root holding at
        /// least countToAdd HomeSavedSearchView children after the two helper calls, and binds
        /// child i to cell i. An empty list gives a count of zero and binds nothing.
        /// </summary>
        private void AddSavedSearches()
        {
			var savedSearches = _viewModel.SavedSearchCells;

			var countToAdd = savedSearches.Count;

            _savedSearchesRootView.RemoveViewsIfNeeded(countToAdd);

			_savedSearchesRootView.AddViewsIfNeeded(countToAdd, CreateSavedSearchView);

			for (int savedSearchIndex = 0; savedSearchIndex < countToAdd; savedSearchIndex++)
			{
	            (_savedSearchesRootView.GetChildAt(savedSearchIndex) as HomeSavedSearchView).Bind(savedSearches[savedSearchIndex]);
	        }
		}

        /// <summary>
        /// Factory handed to AddViewsIfNeeded for each chip it has to create.
        /// </summary>
        private View CreateSavedSearchView()
        {
            return new HomeSavedSearchView(Context);
        }
        #endregion Lifecycle

        #region Views

        private Views.ErrorView _errorView;
		private Views.LoadingView _loadingView;
        /// <summary>
        /// Root of the fragment layout, switched by HandleViewStateChanged.
        /// </summary>
        private ViewAnimator _viewAnimator;
        private SwipeRefreshLayout _swipeRefreshLayout;
        private NestedScrollView _mainScrollView;
        private Views.VehicleTypeView _vehicleTypeView;
        private TextView _vehicleTypeTitle;
        private TextView _makeFacetTitle;
        private TextView _modelFacetTitle;
        private MaterialButton _searchHomeButton;

        private TextView _trackedSectionTitle;
        private ViewGroup _trackedNoContentSection;
        private TextView _trackedNoContentMessage;
        private TextView _trackedNoContentButton;
        private ViewGroup _trackedErrorSection;
        private TextView _trackedErrorTitle;
        private TextView _trackedErrorMessage;
        private RecyclerView _trackedRecyclerView;
        /// <summary>
        /// Tracked adapter with footer delegates; its SelectedItem is observed in SetBindings.
        /// </summary>
        private ObservingPlainRecyclerViewAdapter<VehicleCellViewModel> _trackedRecyclerViewAdapter;

        private ViewGroup _recommendedSection;
        private TextView _recommendedSectionTitle;
        private ViewGroup _recommendedErrorSection;
        private TextView _recommendedErrorTitle;
        private TextView _recommendedErrorMessage;
        private RecyclerView _recommendedRecyclerView;
        private ObservingPlainRecyclerViewAdapter<VehicleCellViewModel> _recommendedRecyclerViewAdapter;

        private TextView _savedSearchSectionTitle;
        /// <summary>
        /// Declared as a ViewGroup but found as a FlexboxLayout. Its children are the saved search
        /// chips managed by AddSavedSearches.
        /// </summary>
        private ViewGroup _savedSearchesRootView;
        private ViewGroup _savedSearchesErrorView;
        private TextView _savedSearchErrorTitle;
        private TextView _savedSearchErrorMessage;
        private ViewGroup _savedSearchesNoContentView;
        private TextView _savedSearchesNoContentMessage;
        private TextView _savedSearchesNoContentButton;

        #endregion 

        #region Bindings

        /// <summary>
        /// Click-to-command hookups created in SetBindings, kept for the fragment's lifetime.
        /// </summary>
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();
        /// <summary>
        /// Holds every binding created in SetBindings so that each one stays referenced and keeps
        /// firing.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();

        #endregion
    }
}
