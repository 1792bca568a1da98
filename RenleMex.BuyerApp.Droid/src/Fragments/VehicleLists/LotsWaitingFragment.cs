/*
 * Shows the lots-waiting list as a recycler view of swipeable vehicle cells, with a view animator
 * switching between the list and an empty-state view. The view model is obtained in OnCreate. On
 * each start it gets this fragment as its navigation service and ViewWillAppear is called, and the
 * service is cleared on stop. The adapter and bindings are made in OnCreateView and released in
 * OnDestroyView.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using GalaSoft.MvvmLight.Helpers;
using Java.Util;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.ViewModels.VehicleLists;
using RenleMex.BuyerApp.Core.Views;
using RenleMex.BuyerApp.Core.Views.Navigation;
using RenleMex.BuyerApp.Droid.Activities;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Fragments.VehicleDetails;
using RenleMex.BuyerApp.Droid.Helpers;
using RenleMex.BuyerApp.Droid.ViewHolders.VehicleLists;
using RenleMex.BuyerApp.Droid.Views;

namespace RenleMex.BuyerApp.Droid.Fragments.VehicleLists
{
    public class LotsWaitingFragment : NavigationChildFragment,
        LotsWaitingViewModel.INavigationService,
        IVehicleNoteNavigationService,
        IVehicleDetailsNavigationService
    {
        /// <summary>
        /// Filled in SetBindings and detached in OnDestroyView.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();

        private LotsWaitingViewModel _viewModel;
        /// <summary>
        /// One listener is shared by every view holder and by the scroll listener, so it can track
        /// the one cell left open.
        /// </summary>
        private ISwipeableCellLifecycleListener _swipeableCellLifecycleListener = new SwipeableCellLifecycleListener();

        private ViewAnimator _rootView;
        private RecyclerView _vehiclesRecyclerView;
        private NoContentView _emptyView;

        private ObservingPlainRecyclerViewAdapter<VehicleCellViewModel> _vehiclesAdapter;
        
        public static LotsWaitingFragment NewInstance()
        {
            return new LotsWaitingFragment();
        }

        public void NavigateToVehicleDetails(VehicleDetailsViewInput vehicleDetailsViewInput)
        {
            NavigationParent.PresentFragment(VehicleDetailsFragment.NewInstance(vehicleDetailsViewInput));
        }

        public void NavigateToVehicleNote(VehicleNoteViewInput vehicleNotesViewInput)
        {
            VehicleNoteActivity.NavigateToVehicleNoteActivity(Activity, vehicleNotesViewInput);
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _viewModel = ViewModelProviders
                .Of(this)
                .Get(DependencyLocator.Current.CreateLotsWaitingViewModel);
        }

        public override void OnStart()
        {
            base.OnStart();

            _viewModel.NavigationService = this;
            // Called on every start, not just the first, so returning to this screen runs it
            // again.
            _viewModel.ViewWillAppear();
        }

        public override void OnStop()
        {
            base.OnStop();

            _viewModel.NavigationService = null;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_lots_waiting, container, attachToRoot: false);

            _rootView = view.FindViewById<ViewAnimator>(Resource.Id.RootView);
            _vehiclesRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.VehiclesRecyclerView);
            _emptyView = view.FindViewById<NoContentView>(Resource.Id.EmptyView);

            // The adapter is built from the view model's vehicle list with this fragment's create
            // and bind callbacks, and a new one is made for each view.
            _vehiclesAdapter = _viewModel.VehicleList.GetRecyclerViewAdapter(CreateItemViewHolder, BindItemViewHolder);

            _vehiclesRecyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            _vehiclesRecyclerView.SetAdapter(_vehiclesAdapter);

            // Any scroll closes the open cell with animation, and the scroll offset passed in is
            // not used.
            _vehiclesRecyclerView.AddOnScrollListener(new OnScrollListener(dy =>
            {
                _swipeableCellLifecycleListener.CurrentlyOpenCell?.Close(animated: true);
            }));

            SetBindings();
            return view;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();

            _bindings.DetachAll();
            // The adapter made in OnCreateView is disposed with the view, and a new one replaces
            // it the next time the view is created.
            _vehiclesAdapter.SafeDispose();
        }

        private void SetBindings()
        {
            // The title is copied once rather than bound, so later changes in the view model do
            // not reach it.
            Title = _viewModel.Title;
            _bindings.Add(this.SetBinding(() => _viewModel.ListViewState.NoContent).WhenSourceChanges(HandleEmptyListVisibilityChanged));
            _bindings.Add(this.SetBinding(() => _viewModel.ListViewState.HasContent).WhenSourceChanges(HandleVehicleListVisibilityChanged));
            _bindings.Add(this.SetBinding(() => _viewModel.NoLotsWaitingMessage, () => _emptyView.Text));
            // The adapter's selected item is the source here, so a selection in the list is pushed
            // into the view model's SelectedVehicle.
            _bindings.Add(this.SetBinding(() => _vehiclesAdapter.SelectedItem, () => _viewModel.SelectedVehicle));
        }

        private void HandleEmptyListVisibilityChanged()
        {
            // A false value leaves the displayed child alone, and the HasContent handler is what
            // switches back to the list.
            if (_viewModel.ListViewState.NoContent)
            {
                _rootView.SetDisplayedChildById(Resource.Id.EmptyView);
            }
        }

        private void HandleVehicleListVisibilityChanged()
        {
            if (_viewModel.ListViewState.HasContent)
            {
                _rootView.SetDisplayedChildById(Resource.Id.VehiclesRecyclerView);
            }
        }

        private void BindItemViewHolder(RecyclerView.ViewHolder viewHolder, VehicleCellViewModel viewModel, int position)
        {
            // Every holder comes from CreateItemViewHolder, so the cast yields a
            // TrackedVehicleViewHolder.
            var itemViewHolder = viewHolder as TrackedVehicleViewHolder;
            itemViewHolder.Bind(viewModel);
        }

        private RecyclerView.ViewHolder CreateItemViewHolder(ViewGroup parent, int viewType)
        {
            // The row is inflated without attaching because the recycler view adds item views
            // itself, and each holder gets the shared listener.
            return new TrackedVehicleViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.list_item_lot_waiting, parent, attachToRoot: false), _swipeableCellLifecycleListener);
        }

    }
}
