/*
 * Shows the booked vehicles of the parent CollectionsFragment's view model as a sectioned list
 * with sticky location headers, or a no-content view when the view model says there is nothing to
 * show. OnCreateView builds an adapter from DisplayedLocationGroups with four callbacks that
 * create and fill header and item rows by indexing back into that same collection. It also binds
 * the adapter's selection to the view model and switches visibility when
 * ShouldDisplayNoContentView changes. The fragment is the view model's navigation target only
 * between OnStart and OnStop, and it opens either a manage-collections dialog or a collection
 * summary.
 */
using System.Collections.Generic;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.ViewModels.Collections;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using RenleMex.BuyerApp.Droid.ViewHolders.Collections;
using GalaSoft.MvvmLight.Helpers;
using Org.Ixretix.Stickyheaders;
using CollectionSummaryViewModel = RenleMex.BuyerApp.Core.ViewModels.Collections.CollectionSummaryViewModel;

namespace RenleMex.BuyerApp.Droid.Fragments.Collections
{
    public class BookedVehiclesFragment : AndroidX.Fragment.App.Fragment, BookedVehiclesViewModel.INavigationService
    {
        #region Variables

        private ObservingGroupedRecyclerViewAdapter<CollectionLocationGroupViewModel, BookedVehicleCellViewModel> _locationsListAdapter;
        private readonly List<GalaSoft.MvvmLight.Helpers.Binding> _bindings = new List<GalaSoft.MvvmLight.Helpers.Binding>();
        private BookedVehiclesViewModel _viewModel;
        private RecyclerView _bookedVehiclesRecyclerView;
        private Views.NoContentView _noContentView;

        #endregion

        #region Constructor

        public static BookedVehiclesFragment NewInstance()
        {
            return new BookedVehiclesFragment();
        }

        #endregion

        #region Lifecycle

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_booked_vehicles, container, attachToRoot: false);

            // The fragment must be hosted as a child of CollectionsFragment: with any other parent
            // the "as" cast yields null and reading ViewModel throws.
            _viewModel = (ParentFragment as CollectionsFragment).ViewModel.BookedVehiclesViewModel;

            // Header rows use the group's Key and item rows use the group's elements, so the
            // collection's group and item indexes must match the adapter's section and item
            // positions.
            _locationsListAdapter = _viewModel.DisplayedLocationGroups.GetRecyclerViewAdapter(
                CreateHeaderViewHolder,
                BindHeaderViewHolder,
                CreateItemViewHolder,
                BindItemViewHolder
            );

            _noContentView = view.FindViewById<Views.NoContentView>(Resource.Id.booked_vehicles_no_content_view);
            _bookedVehiclesRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.booked_vehicles_recycler_view);
            // The sticky-header layout manager works with the SectioningAdapter header and item
            // view holders that the callbacks below return.
            _bookedVehiclesRecyclerView.SetLayoutManager(new StickyHeaderLayoutManager());
            _bookedVehiclesRecyclerView.SetAdapter(_locationsListAdapter);

            // Runs after both views are found and the adapter is created, because the bindings
            // read _noContentView and _locationsListAdapter.
            SetBindings();

            return view;
        }

        public override void OnStart()
        {
            base.OnStart();

            // Navigation requests from the view model reach this fragment only while it is
            // started; once OnStop clears the reference, they have no target here.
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
            _viewModel.ViewDidAppear();
        }

        #endregion

        #region Public methods

        public void NavigateToManageCollections(ManageCollectionViewModel.ManageCollectionBookingInput manageCollectionInput)
        {
            var manageCollectionsFragment = ManageCollectionsFragment.NewInstance(manageCollectionInput);
            // The dialog is shown through the parent's child fragment manager, not this
            // fragment's, and is tagged with the type name.
            manageCollectionsFragment.Show(ParentFragment.ChildFragmentManager, nameof(ManageCollectionsFragment));
        }

        public void NavigateToCollectionSummary(CollectionSummaryViewModel.CollectionSummaryInput summaryInput)
        {
            // If no navigation root fragment is found, the request is ignored and no summary is
            // shown.
            var navigationRoot = this.FindNavigationRootFragment();
            if (navigationRoot != null)
            {
                var fragment = CollectionSummaryFragment.NewInstance(summaryInput);
                navigationRoot?.NavigationParent.PresentFragment(fragment);
            }
        }

        #endregion


        #region Private methods

        private SectioningAdapter.HeaderViewHolder CreateHeaderViewHolder(Android.Views.ViewGroup parent, int position)
        {
            var view = LayoutInflater.Inflate(Resource.Layout.row_available_locations_group, parent, attachToRoot: false);

            return new ElligibleVehicleGroupViewHolder(view);
        }

        /// <summary>
        /// sectionIndex selects the group, so section 2 shows the Key of the third location group.
        /// </summary>
        private void BindHeaderViewHolder(SectioningAdapter.HeaderViewHolder viewHolder, int sectionIndex, int headerUserType)
        {
            (viewHolder as ElligibleVehicleGroupViewHolder).Bind(_viewModel.DisplayedLocationGroups[sectionIndex].Key);
        }

        private SectioningAdapter.ItemViewHolder CreateItemViewHolder(Android.Views.ViewGroup parent, int position)
        {
            var view = LayoutInflater.Inflate(Resource.Layout.row_available_locations, parent, attachToRoot: false);
            return new BookedVehicleCellViewHolder(view);
        }

        /// <summary>
        /// Both indexes address the view model's groups directly; for example, groupPosition 1 and
        /// itemPosition 0 bind the first vehicle of the second location group.
        /// </summary>
        private void BindItemViewHolder(SectioningAdapter.ItemViewHolder viewHolder, int groupPosition, int itemPosition, int viewType)
        {
            var viewModel = _viewModel.DisplayedLocationGroups[groupPosition][itemPosition];
            (viewHolder as BookedVehicleCellViewHolder).Bind(viewModel);
        }

        private void SetBindings()
        {
            // The title and message are copied once and are not bound, so later changes to these
            // view model strings do not reach the view.
            _noContentView.SetTitle(_viewModel.BookedVehiclesNoContentTitle);
            _noContentView.Text = _viewModel.BookedVehiclesNoContentMessage;

            // The selection flows from the adapter into the view model. Bindings are held in
            // _bindings so they stay referenced for the fragment's lifetime.
            _bindings.Add(this.SetBinding(() => _locationsListAdapter.SelectedItem, () => _viewModel.SelectedItem));
            _bindings.Add(this.SetBinding(() => _viewModel.ShouldDisplayNoContentView).WhenSourceChanges(UpdateNoContentVisibility));
        }

        /// <summary>
        /// The two views get opposite flags, so when ShouldDisplayNoContentView is true the list is
        /// hidden and the no-content view is shown, and the reverse when it is false.
        /// </summary>
        private void UpdateNoContentVisibility()
        {
            _bookedVehiclesRecyclerView.Visibility = BindingConverters.VisibilityGoneConverter(!_viewModel.ShouldDisplayNoContentView);
            _noContentView.Visibility = BindingConverters.VisibilityGoneConverter(_viewModel.ShouldDisplayNoContentView);
        }

        #endregion
    }
}
