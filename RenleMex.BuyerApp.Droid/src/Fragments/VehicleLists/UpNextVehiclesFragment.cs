/*
 * Runs the "up next" vehicle list screen, where two RecyclerViews show the same VehicleList: a
 * timeline column and the tracked vehicle cells. Scrolling the vehicles list also scrolls the
 * timeline by the same amount. Each timeline row takes the height measured from an off-list
 * tracked vehicle cell, so the two columns line up. Bindings on ListViewState switch a
 * ViewAnimator between loading, empty and content children. While started, the fragment is the
 * view model's navigation target. Details, tracked vehicles and lots waiting are pushed onto
 * NavigationParent, while notes and live sale open separate activities.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.ViewModels.VehicleLists;
using RenleMex.BuyerApp.Core.Views;
using RenleMex.BuyerApp.Core.Views.Navigation;
using RenleMex.BuyerApp.Droid.Activities;
using static RenleMex.BuyerApp.Droid.Activities.HomeActivity;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using RenleMex.BuyerApp.Droid.ViewHolders.VehicleLists;
using RenleMex.BuyerApp.Droid.Views;
using GalaSoft.MvvmLight.Helpers;
using System.Collections.Generic;

namespace RenleMex.BuyerApp.Droid.Fragments.VehicleLists
{
    public class UpNextVehiclesFragment : NavigationChildFragment, UpNextVehiclesViewModel.INavigationService, IVehicleNoteNavigationService, IVehicleDetailsNavigationService, ILiveSaleNavigationService, IBottomNavigationViewRefocusListener
    {
        /// <summary>
        /// Holds the MvvmLight bindings made in SetBindings; OnDestroyView detaches them.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();

        private UpNextVehiclesViewModel _viewModel;
        /// <summary>
        /// Measures cell heights with a tracked vehicle holder that is never shown in a list, so
        /// timeline rows can be sized to match.
        /// </summary>
        private TrackedVehicleViewHeightMeasurer _trackedVehicleViewHeightMeasurer;
        /// <summary>
        /// This listener is shared by the measuring holder and every tracked vehicle cell. It
        /// exposes the currently open swiped cell, so scrolling can close it.
        /// </summary>
        private ISwipeableCellLifecycleListener _swipeableCellLifecycleListener = new SwipeableCellLifecycleListener();

        private ViewAnimator _rootView;
        private RecyclerView _timelineRecyclerView;
        private RecyclerView _vehiclesRecyclerView;
        private ObservingPlainRecyclerViewAdapter<VehicleCellViewModel> _vehiclesAdapter;
        private NoContentView _emptyView;
        private LoadingView _loadingView;
        private View _timelinePlaceholder;

        /// <summary>
        /// One object supplies the footer holders for both lists; the create callbacks return its
        /// instances instead of inflating new ones.
        /// </summary>
        private UpNextFooterViewHolder _footerViewHolder;

        private TextView _headerVehicleCountTextView;
        private TextView _headerLocationsTextView;

        private ObservingPlainRecyclerViewAdapter<VehicleCellViewModel> _timelineAdapter;

        public static UpNextVehiclesFragment NewInstance()
        {
            return new UpNextVehiclesFragment();
        }

        public void NavigateToTrackedVehicles()
        {
            NavigationParent.PresentFragment(TrackedVehiclesFragment.NewInstance());
        }

        public void NavigateToLotsWaiting()
        {
            NavigationParent.PresentFragment(LotsWaitingFragment.NewInstance());
        }

        public void NavigateToVehicleNote(VehicleNoteViewInput vehicleNotesViewInput)
        {
            VehicleNoteActivity.NavigateToVehicleNoteActivity(Activity, vehicleNotesViewInput);
        }

        public void NavigateToVehicleDetails(VehicleDetailsViewInput vehicleDetailsViewInput)
        {
            NavigationParent.PresentFragment(
                VehicleDetails.VehicleDetailsFragment.NewInstance(vehicleDetailsViewInput));
        }

        public void NavigateToLiveSale(LiveSaleViewInput liveSaleViewInput)
        {
            var intent = LiveSaleActivity.NewIntent(Activity, liveSaleViewInput);
            Activity.StartActivity(intent);
            Activity.OverrideTransition(Resource.Animation.slide_up, Resource.Animation.none, true);
        }

        /// <summary>
        /// Reselecting the tab scrolls the vehicles list to the top, and the timeline follows
        /// through the scroll listener. The null check covers a refocus that happens before the
        /// view exists. TabRefocusCommand then runs with no parameter.
        /// </summary>
        public void OnBottomNavigationViewRefocus()
        {
            _vehiclesRecyclerView?.SmoothScrollToPosition(0);
            _viewModel.TabRefocusCommand.Execute(null);
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The view model comes from ViewModelProviders scoped to this fragment, with the
            // DependencyLocator factory method passed as its creator.
            _viewModel = ViewModelProviders.Of(this).Get(Core.DependencyLocator.Current.CreateUpNextVehiclesViewModel);
        }

        /// <summary>
        /// The navigation service is set before the await, so navigation requested while
        /// ViewWillAppear runs reaches this fragment.
        /// </summary>
        public override async void OnStart()
        {
            base.OnStart();

            _viewModel.NavigationService = this;
            await _viewModel.ViewWillAppear();
        }

        /// <summary>
        /// This mirrors OnStart: it drops the navigation target and tells the view model the view
        /// is going away.
        /// </summary>
        public override void OnStop()
        {
            base.OnStop();

            _viewModel.NavigationService = null;
            _viewModel.ViewWillDisappear();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var parentView = inflater.Inflate(Resource.Layout.up_next_vehicles_fragment, container, false);
            // This extra cell exists only for measuring. It is given the shared swipe listener
            // like the real cells, but it is never added to a list.
            var trackedVehicleViewHolder = new TrackedVehicleViewHolder(inflater.Inflate(Resource.Layout.tracked_vehicle_list_item, container, false),
                _swipeableCellLifecycleListener);
            _trackedVehicleViewHeightMeasurer = new TrackedVehicleViewHeightMeasurer(trackedVehicleViewHolder);

            _timelineRecyclerView = parentView.FindViewById<RecyclerView>(Resource.Id.timelineRecyclerView);
            _vehiclesRecyclerView = parentView.FindViewById<RecyclerView>(Resource.Id.vehiclesRecyclerView);
            _emptyView = parentView.FindViewById<NoContentView>(Resource.Id.empty_view);
            _timelinePlaceholder = parentView.FindViewById(Resource.Id.timelinePlaceholder);
            _rootView = parentView.FindViewById<ViewAnimator>(Resource.Id.root_view);
            _loadingView = parentView.FindViewById<LoadingView>(Resource.Id.loadingView);
            // The footer holder is built with the container as its parent, and its two holders
            // serve as the lists' footers.
            _footerViewHolder = new UpNextFooterViewHolder(Context, container);

            _headerVehicleCountTextView = parentView.FindViewById<TextView>(Resource.Id.header_text_view);
            _headerLocationsTextView = parentView.FindViewById<TextView>(Resource.Id.text_view_locations);

            _timelineRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            _vehiclesRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));

            // Both adapters read the same VehicleList, so row N of the timeline matches row N of
            // the vehicles list; each adapter has its own cell and footer callbacks.
            _timelineAdapter = _viewModel.VehicleList.GetRecyclerViewAdapter(CreateTimelineViewHolder, BindTimelineViewHolder, CreateTimelineFooter, BindTimelineFooter);
            _timelineRecyclerView.SetAdapter(_timelineAdapter);

            _vehiclesAdapter = _viewModel.VehicleList.GetRecyclerViewAdapter(CreateTrackedVehicleViewHolder, BindTrackedVehicleViewHolder, CreateVehiclesFooter, BindVehiclesFooter);
            _vehiclesRecyclerView.SetAdapter(_vehiclesAdapter);
            // On each vertical scroll of the vehicles list, any open swiped cell is closed and the
            // timeline is scrolled by the same delta. For example, if the vehicles list scrolls
            // 120 px down, the timeline gets ScrollBy(0, 120), which keeps the columns aligned.
            _vehiclesRecyclerView.AddOnScrollListener(new OnScrollListener(dy =>
            {
                _swipeableCellLifecycleListener.CurrentlyOpenCell?.Close(true);
                _timelineRecyclerView.ScrollBy(0, dy);
            }));

            // This must come after the adapters are created, since the last binding reads
            // _vehiclesAdapter.SelectedItem.
            SetBindings();

            // The timeline's layout animation drives the placeholder through these two callbacks:
            // one hides it, the other shows it with a fade-in.
            _timelineRecyclerView.LayoutAnimationListener = new AnimationListener(
                HideTimelinePlaceholder,
                ShowTimelinePlaceholder
            );

            // The toolbar title view is inflated with the toolbar as its parent for layout params,
            // but it is not attached here.
            CenteredView = inflater.Inflate(Resource.Layout.up_next_vehicles_toolbar_title, NavigationParent.Toolbar, false);

            return parentView;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();

            _bindings.DetachAll();
            // The adapters are disposed after the bindings are detached, and only when the view is
            // destroyed.
            _vehiclesAdapter.SafeDispose();
            _timelineAdapter.SafeDispose();
        }

        private void SetBindings()
        {
            // Each of the three state handlers acts only when its flag becomes true, switching the
            // ViewAnimator to its child. A flag turning false does nothing, so the screen stays on
            // the child shown last.
            _bindings.Add(this.SetBinding(() => _viewModel.ListViewState.Loading).WhenSourceChanges(HandleLoadingVisibilityChanged));
            _bindings.Add(this.SetBinding(() => _viewModel.ListViewState.NoContent).WhenSourceChanges(HandleEmptyListVisibilityChanged));
            _bindings.Add(this.SetBinding(() => _viewModel.ListViewState.HasContent).WhenSourceChanges(HandleVehicleListVisibilityChanged));
            _bindings.Add(this.SetBinding(() => _viewModel.EmptyListText, () => _emptyView.Text));
            _bindings.Add(this.SetBinding(() => _viewModel.LoadingText, () => _loadingView.Title));
            _bindings.Add(this.SetBinding(() => _viewModel.HeaderLocationText, () => _headerLocationsTextView.Text));
            _bindings.Add(this.SetBinding(() => _viewModel.HeaderVehicleCountText, () => _headerVehicleCountTextView.Text));
            // This binding flows from the adapter's SelectedItem into the view model's
            // SelectedVehicle, which is the reverse of the text bindings above.
            _bindings.Add(this.SetBinding(() => _vehiclesAdapter.SelectedItem, () => _viewModel.SelectedVehicle));
        }

        private void BindTimelineViewHolder(RecyclerView.ViewHolder holder, VehicleCellViewModel listItem, int position)
        {
            (holder as TimelineViewHolder).Bind(listItem);
            // The height is taken from the measuring cell for the same item after Bind, so this
            // timeline row is exactly as tall as the matching vehicle row.
            holder.ItemView.LayoutParameters.Height = _trackedVehicleViewHeightMeasurer.GetHeight(listItem);
        }

        private TimelineViewHolder CreateTimelineViewHolder(ViewGroup parent, int viewType)
        {
            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.timeline_list_item, parent, false);
            return new TimelineViewHolder(view);
        }

        private void BindTrackedVehicleViewHolder(RecyclerView.ViewHolder holder, VehicleCellViewModel listItem, int position)
        {
            (holder as TrackedVehicleViewHolder).Bind(listItem);
        }

        private RecyclerView.ViewHolder CreateTrackedVehicleViewHolder(ViewGroup parent, int viewType)
        {
            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.tracked_vehicle_list_item, parent, false);
            return new TrackedVehicleViewHolder(view, _swipeableCellLifecycleListener);
        }

        private RecyclerView.ViewHolder CreateVehiclesFooter(ViewGroup parent, int viewType)
        {
            // This returns the same footer holder on every call, rather than creating a new one.
            return _footerViewHolder.VehiclesFooterViewHolder;
        }

        private void BindVehiclesFooter(RecyclerView.ViewHolder holder)
        {
            // The vehicles footer is filled from the whole view model, not from a list item.
            _footerViewHolder.Bind(_viewModel);
        }

        private RecyclerView.ViewHolder CreateTimelineFooter(ViewGroup parent, int viewType)
        {
            return _footerViewHolder.TimelineFooterViewHolder;
        }

        /// <summary>
        /// The timeline footer shows no data, so there is nothing to bind.
        /// </summary>
        private void BindTimelineFooter(RecyclerView.ViewHolder holder)
        {
            // Not needed
        }

        /// <summary>
        /// This runs whenever Loading changes but switches to the loading view only when it is
        /// true.
        /// </summary>
        private void HandleLoadingVisibilityChanged()
        {
            if (_viewModel.ListViewState.Loading)
                _rootView.SetDisplayedChildById(Resource.Id.loadingView);
        }

        private void HandleEmptyListVisibilityChanged()
        {
            if (_viewModel.ListViewState.NoContent)
                _rootView.SetDisplayedChildById(Resource.Id.empty_view);
        }

        private void HandleVehicleListVisibilityChanged()
        {
            if (_viewModel.ListViewState.HasContent)
                _rootView.SetDisplayedChildById(Resource.Id.upNextContentView);
        }

        private void HideTimelinePlaceholder()
        {
            _timelinePlaceholder.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// The placeholder is made visible and then faded in using the fade_in_normal animation.
        /// </summary>
        private void ShowTimelinePlaceholder()
        {
            var animation = Android.Views.Animations.AnimationUtils.LoadAnimation(Context, Resource.Animation.fade_in_normal);
            _timelinePlaceholder.Visibility = ViewStates.Visible;
            _timelinePlaceholder.StartAnimation(animation);
        }
    }
}
