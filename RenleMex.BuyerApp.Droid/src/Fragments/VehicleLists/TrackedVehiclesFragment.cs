/*
 * Shows the user's tracked vehicles as a sectioned list with sticky headers, and turns the view
 * model's navigation requests into screen changes. OnCreate fetches the view model, OnCreateView
 * builds the list, adapter and bindings, OnStart registers the fragment as the view model's
 * navigation service and asks the view model to load, and OnStop unregisters it. A ViewAnimator
 * shows one of three children, loading, empty or list, as the view model's list-state flags
 * change. One swipe listener is shared by all vehicle cells and by the scroll listener, so any
 * scroll closes the open cell.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.ViewModels.VehicleLists;
using RenleMex.BuyerApp.Core.Views;
using RenleMex.BuyerApp.Core.Views.Navigation;
using RenleMex.BuyerApp.Droid.Activities;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Fragments.VehicleDetails;
using RenleMex.BuyerApp.Droid.Helpers;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using RenleMex.BuyerApp.Droid.ViewHolders.VehicleLists;
using RenleMex.BuyerApp.Droid.Views;
using GalaSoft.MvvmLight.Helpers;
using Org.Ixretix.Stickyheaders;
using static Org.Ixretix.Stickyheaders.SectioningAdapter;
using static RenleMex.BuyerApp.Droid.Activities.HomeActivity;

namespace RenleMex.BuyerApp.Droid.Fragments.VehicleLists
{
    /// <inheritdoc
    /// cref="NavigationChildFragment"/>
    public class TrackedVehiclesFragment : NavigationChildFragment, TrackedVehiclesViewModel.INavigationService, IVehicleDetailsNavigationService, IVehicleNoteNavigationService, IBottomNavigationViewRefocusListener
    {
        /// <summary>
        ///    An instance of the TrackedVehiclesViewModel class.
        /// </summary>
        private TrackedVehiclesViewModel _viewModel;

        /// <summary>
        ///    A container for child views.
        /// </summary>
        private ViewAnimator _rootView;

        /// <summary>
        /// A view containing a recycler view.
        /// </summary>
        private RecyclerView _vehiclesRecyclerView;

        /// <summary>
        ///    A view containing a no content message that is visible when the user has
        ///    an empty vehicle list.
        /// </summary>
        private NoContentView _emptyView;

        /// <summary>
        ///    A view that is visible while the vehicle list is loading.
        /// </summary>
        private LoadingView _loadingView;

        /// <summary>
        ///    List of view model bindings to cleanup.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();

        /// <summary>
        ///    The actual adapter bound to the vehicle groups collection.
        /// </summary>
        private ObservingGroupedRecyclerViewAdapter<VehiclesSectionViewModel, VehicleCellViewModel> _vehiclesAdapter;

        /// <summary>
        /// Passed to every item view holder, so the scroll listener in OnCreateView can reach
        /// whichever swipeable cell is open.
        /// </summary>
        private ISwipeableCellLifecycleListener _swipeableCellLifecycleListener = new SwipeableCellLifecycleListener();

        public static TrackedVehiclesFragment NewInstance() => new TrackedVehiclesFragment();

        public void NavigateToVehicleDetails(VehicleDetailsViewInput vehicleDetailsViewInput)
        {
            // Details are shown as a fragment pushed onto the navigation parent, while notes below
            // open a separate activity.
            NavigationParent.PresentFragment(VehicleDetailsFragment.NewInstance(vehicleDetailsViewInput));
        }

        public void NavigateToVehicleNote(VehicleNoteViewInput vehicleNotesViewInput) => VehicleNoteActivity.NavigateToVehicleNoteActivity(Activity, vehicleNotesViewInput);

        public void OnBottomNavigationViewRefocus()
        {
            // Scrolls only when the list is the displayed child. The refocus command runs either
            // way.
            if (_viewModel.ListViewState.HasContent)
            {
                _vehiclesRecyclerView.SmoothScrollToPosition(1);
            }
            _viewModel.TabRefocusCommand.Execute(null);
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Fetched through ViewModelProviders rather than built directly, with the
            // DependencyLocator factory passed in to create it.
            _viewModel = ViewModelProviders.Of(this)
                .Get(DependencyLocator.Current.CreateTrackedVehiclesViewModel);
        }

        /// <summary>
        /// Async void, so the lifecycle does not wait for ViewWillAppear. An exception there is not
        /// returned to the caller.
        /// </summary>
        public override async void OnStart()
        {
            base.OnStart();

            // Set before ViewWillAppear so that navigation requested while it runs reaches this
            // fragment. OnStop clears it again, so requests are not routed here while the fragment
            // is stopped.
            _viewModel.NavigationService = this;
            await _viewModel.ViewWillAppear();
        }

        public override void OnStop()
        {
            base.OnStop();

            _viewModel.NavigationService = null;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot is false because the fragment's view is returned to the host, which
            // adds it to the container.
            var view = inflater.Inflate(RenleMex.BuyerApp.Droid.Resource.Layout.TrackedVehiclesFragment, container, false);

            _rootView = (ViewAnimator)view.FindViewById(RenleMex.BuyerApp.Droid.Resource.Id.view_animator_tracked_vehicles);
            _vehiclesRecyclerView = (RecyclerView)view.FindViewById(RenleMex.BuyerApp.Droid.Resource.Id.recycler_view_vehicles);
            _emptyView = (NoContentView)view.FindViewById(RenleMex.BuyerApp.Droid.Resource.Id.view_no_content);
            _loadingView = (LoadingView)view.FindViewById(RenleMex.BuyerApp.Droid.Resource.Id.loading_view);

            _vehiclesRecyclerView.AddItemDecoration(new TransparentVerticalItemDecoration());
            // The sticky-header layout manager works with the sectioning adapter's separate header
            // and item view holders created below.
            _vehiclesRecyclerView.SetLayoutManager(new Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager());

            // The adapter observes VehicleGroups and uses the four callbacks to create and bind
            // header and item holders.
            _vehiclesAdapter = _viewModel.VehicleGroups
                .GetRecyclerViewAdapter(CreateHeaderViewHolder, BindHeaderViewHolder, CreateItemViewHolder, BindItemViewHolder);

            // On any scroll, the open swipeable cell is closed so that a revealed cell does not
            // stay open while rows move.
            _vehiclesRecyclerView.AddOnScrollListener(new OnScrollListener(dy =>
            {
                _swipeableCellLifecycleListener.CurrentlyOpenCell?.Close(true);
            }));

            _vehiclesRecyclerView.SetAdapter(_vehiclesAdapter);

            // Must run after the adapter is assigned, because the last binding reads
            // _vehiclesAdapter.SelectedItem.
            SetBindings();

            return view;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();

            // Bindings and the adapter belong to the view created in OnCreateView, so they are
            // released with that view.
            _bindings.DetachAll();
            _vehiclesAdapter.SafeDispose();
        }

        private void SetBindings()
        {
            // Copied once, so later changes to the view model's Title are not reflected.
            Title = _viewModel.Title;

            // Each of these three handlers switches the animator only when its own flag is true.
            // The child shown is therefore the one whose flag last became true.
            _bindings.Add(this.SetBinding(() => _viewModel.ListViewState.Loading)
                .WhenSourceChanges(HandleLoadingVisibilityChanged));

            _bindings.Add(this.SetBinding(() => _viewModel.ListViewState.NoContent)
                .WhenSourceChanges(HandleEmptyListVisibilityChanged));

            _bindings.Add(this.SetBinding(() => _viewModel.ListViewState.HasContent)
                .WhenSourceChanges(HandleVehicleListVisibilityChanged));

            // These bindings run one way, from view model texts into the empty and loading views.
            _bindings.Add(this.SetBinding(() => _viewModel.EmptyListText, () => _emptyView.Text));
            _bindings.Add(this.SetBinding(() => _viewModel.LoadingText, () => _loadingView.Title));

            // The source is the adapter and the target is the view model, so a tapped vehicle
            // flows into SelectedVehicle.
            _bindings.Add(this.SetBinding(() => _vehiclesAdapter.SelectedItem, () => _viewModel.SelectedVehicle));
        }

        /// <summary>
        /// Does nothing when Loading turns false, and leaves the switch to whichever other flag
        /// turns true.
        /// </summary>
        private void HandleLoadingVisibilityChanged()
        {
            if (_viewModel.ListViewState.Loading)
            {
                _rootView.SetDisplayedChildById(Resource.Id.loading_view);
            }
        }

        private void HandleEmptyListVisibilityChanged()
        {
            if (_viewModel.ListViewState.NoContent)
            {
                _rootView.SetDisplayedChildById(Resource.Id.view_no_content);
            }
        }

        private void HandleVehicleListVisibilityChanged()
        {
            if (_viewModel.ListViewState.HasContent)
            {
                _rootView.SetDisplayedChildById(Resource.Id.recycler_view_vehicles);
            }
        }

        /// <summary>
        ///    View holder factory for items.
        /// </summary>
        private ItemViewHolder CreateItemViewHolder(ViewGroup parent, int itemUserType) =>
                     new TrackedVehicleViewHolder(LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.cell_tracked_vehicle_list, parent, false), _swipeableCellLifecycleListener);

        /// <summary>
        ///    View holder factory for headers.
        /// </summary>
        private HeaderViewHolder CreateHeaderViewHolder(ViewGroup parent, int headerUserType) =>
            new TrackedVehicleSectionViewHolder(LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.cell_tracked_vehicle_list_header, parent, false));

        /// <summary>
        /// The holder is always a TrackedVehicleViewHolder because CreateItemViewHolder only builds
        /// that type. The indexes map to VehicleGroups[section][item].
        /// </summary>
        private void BindItemViewHolder(ItemViewHolder viewHolder, int sectionIndex, int itemIndex, int itemUserType)
        {
            (viewHolder as TrackedVehicleViewHolder).Bind(_viewModel.VehicleGroups[sectionIndex][itemIndex]);
        }

        /// <summary>
        /// Headers show each group's Key, so the section title comes from the grouping key.
        /// </summary>
        private void BindHeaderViewHolder(HeaderViewHolder viewHolder, int sectionIndex, int headerUserType)
        {
            (viewHolder as TrackedVehicleSectionViewHolder).Bind(_viewModel.VehicleGroups[sectionIndex].Key);
        }
    }
}
