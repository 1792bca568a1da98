/*
 * Shows the vehicles eligible for collection, grouped by location under section headers, above a
 * bottom panel that lists the selected vehicles and can be expanded, cleared or used to book a
 * collection. The view model is borrowed from the parent CollectionsFragment, and both lists
 * observe its collections through adapters built from the create and bind callbacks below.
 * Bindings and command hookups are made once the views are found and are detached in
 * OnDestroyView. The view model can navigate only between OnStart and OnStop, while this fragment
 * is its navigation service. Booking opens an activity whose OK result clears the selection and
 * tells the parent view model.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Activity.Result;
using AndroidX.Activity.Result.Contract;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.ViewModels.Collections;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using RenleMex.BuyerApp.Droid.ViewHolders.Collections;
using RenleMex.BuyerApp.Droid.Views;
using System.Collections.Generic;
using AndroidX.Transitions;
using ChangeBounds = AndroidX.Transitions.ChangeBounds;
using GalaSoft.MvvmLight.Helpers;

namespace RenleMex.BuyerApp.Droid.Fragments.Collections
{
    /// <summary>
    /// Implements the view model's navigation interface so that the book command can call
    /// NavigateToBookCollection.
    /// </summary>
    public class ElligibleVehiclesFragment : Fragment, EligibleForCollectionVehiclesViewModel.INavigationService
    {
        public static ElligibleVehiclesFragment NewInstance()
        {
            return new ElligibleVehiclesFragment();
        }
        /// <summary>
        /// Each group in DisplayedLocationGroups becomes one section, whose header is the group's
        /// Key and whose items are its vehicle cells.
        /// </summary>
        private ObservingGroupedRecyclerViewAdapter<CollectionLocationGroupViewModel, EligibleForCollectionVehicleCellViewModel> _locationsListAdapter;

        private ObservingPlainRecyclerViewAdapter<EligibleForCollectionVehicleCellViewModel> _selectedVehiclesListAdapter;

        private EligibleForCollectionVehiclesViewModel _viewModel;
        private ActivityResultLauncher _resultLauncher;

        private NoContentView _noContentView;
        private ViewGroup _contentView;
        private RecyclerView _eligibleVehiclesRecyclerView;

        // BottomSection
        private ViewGroup _selectedVehiclesBottomView;
        private ViewGroup _selectedVehiclesExpandedLayout;
        private RecyclerView _selectedVehiclesRecyclerView;
        private ImageButton _expandCollapseButton;
        private TextView _numberOfSelectionsTextView;
        private TextView _clearSelectionsTextView;
        private Button _bookCollectionButton;

        /// <summary>
        /// Both lists are kept so that OnDestroyView can detach every handler; otherwise the view
        /// model would keep firing into views that have been destroyed.
        /// </summary>
        private readonly List<Core.Helpers.EventToCommandInfo> _eventToCommandInfo = new List<Core.Helpers.EventToCommandInfo>();
        private readonly List<GalaSoft.MvvmLight.Helpers.Binding> _bindings = new List<GalaSoft.MvvmLight.Helpers.Binding>();

        /// <summary>
        /// One ChangeBounds instance is shared by the expand/collapse toggle and the bottom section
        /// show/hide.
        /// </summary>
        private readonly Transition _bottomViewTransition = new ChangeBounds();

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_collection_eligible_for_collection, container,
                false);
            // Requires the parent to be a CollectionsFragment; hosted anywhere else, this cast
            // throws.
            _viewModel = ((CollectionsFragment)ParentFragment).ViewModel.EligibleForCollectionVehiclesViewModel;
            // The launcher is used by NavigateToBookCollection, and its result arrives in
            // OnActivityResult.
            _resultLauncher = RegisterForActivityResult(new ActivityResultContracts.StartActivityForResult(),
                new OnActivityResultCallback(OnActivityResult));

            _locationsListAdapter = _viewModel.DisplayedLocationGroups.GetRecyclerViewAdapter(CreateHeaderViewHolder, BindHeaderViewHolder, CreateItemViewHolder,
                BindItemViewHolder);
            _selectedVehiclesListAdapter = _viewModel.SelectedVehicles.GetRecyclerViewAdapter(CreateSelectedVehicleViewHolder, BindSelectedVehicleViewHolder);

            _noContentView = view.FindViewById<NoContentView>(Resource.Id.no_content_view);
            _contentView = view.FindViewById<ViewGroup>(Resource.Id.content_view);

            _eligibleVehiclesRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.collection_eligible_for_collections_recycler_view);
            // This layout manager works with the sectioning adapter's header and item view holders
            // created below.
            _eligibleVehiclesRecyclerView.SetLayoutManager(new Org.Ixretix.Stickyheaders.StickyHeaderLayoutManager());
            _eligibleVehiclesRecyclerView.SetAdapter(_locationsListAdapter);

            _selectedVehiclesBottomView = view.FindViewById<ViewGroup>(Resource.Id.collection_selected_vehicles_view);
            _selectedVehiclesExpandedLayout = view.FindViewById<ViewGroup>(Resource.Id.collection_selected_vehicles_expanded_view);
            _selectedVehiclesRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.collection_selected_vehicles_recycler_view);
            _selectedVehiclesRecyclerView.SetAdapter(_selectedVehiclesListAdapter);
            _selectedVehiclesRecyclerView.SetLayoutManager(new LinearLayoutManager(Context));
            // With no item animator, changes to the selected list appear without the default item
            // animations.
            _selectedVehiclesRecyclerView.SetItemAnimator(null);
            _expandCollapseButton = view.FindViewById<ImageButton>(Resource.Id.expand_collapse_button);
            _expandCollapseButton.Click += (sender, e) =>
            {
                // The state comes from the expanded layout's visibility, not from a flag. If it is
                // visible, it becomes Gone and the arrow rotates to 180; if it is gone, it becomes
                // Visible and the arrow returns to 0.
                var collapsing = _selectedVehiclesExpandedLayout.Visibility == ViewStates.Visible;
                _selectedVehiclesExpandedLayout.Visibility = collapsing ? ViewStates.Gone : ViewStates.Visible;
                var newRotation = collapsing ? 180f : 0f;
                _expandCollapseButton.ClearAnimation();
                _expandCollapseButton.Animate().Rotation(newRotation).Start();
                // Animates the bounds change that this visibility flip causes inside the content
                // view.
                TransitionManager.BeginDelayedTransition(_contentView, _bottomViewTransition);
            };
            _numberOfSelectionsTextView = view.FindViewById<TextView>(Resource.Id.number_of_selections_text_view);
            _clearSelectionsTextView = view.FindViewById<TextView>(Resource.Id.clear_selections_text_view);
            _bookCollectionButton = view.FindViewById<Button>(Resource.Id.book_collection_button);

            // Must run after every FindViewById above, because SetBindings uses all of these
            // fields.
            SetBindings();
            return view;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            _bindings.DetachAll();
            _eventToCommandInfo.DetachAll();
        }

        /// <summary>
        /// The navigation service is set only while the fragment is started, so navigation
        /// requested while it is stopped finds null.
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();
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
            // Runs on every resume, including the return from the booking activity.
            _viewModel.ViewDidAppear();
        }

        public void NavigateToBookCollection(BookCollectionViewModel.BookCollectionInput bookCollectionInput)
        {
            var intent = Activities.BookCollectionActivity.NewIntent(Context, bookCollectionInput);
            // Launching through the registered launcher sends the result back to OnActivityResult.
            _resultLauncher.Launch(intent);
        }

        private void OnActivityResult(Java.Lang.Object result)
        {
            // Only an OK result clears the selection and notifies the parent; a cancelled booking
            // leaves the selection as it was.
            if ((result as ActivityResult).ResultCode == (int)Android.App.Result.Ok)
            {
                _viewModel.ClearSelectionsCommand.Execute(null);
                ((CollectionsFragment)ParentFragment).ViewModel.OnBookingFinished();
            }
        }

        private void BindSelectedVehicleViewHolder(RecyclerView.ViewHolder viewHolder, EligibleForCollectionVehicleCellViewModel viewModel, int position)
        {
            // A holder of any other type is skipped and left unbound.
            if (viewHolder is EligibleSelectedVehicleCellViewHolder selectedVehicleCellViewHolder)
            {
                selectedVehicleCellViewHolder.Bind(viewModel);
            }
        }

        private RecyclerView.ViewHolder CreateSelectedVehicleViewHolder(ViewGroup parent, int position)
        {
            var itemView = LayoutInflater.Inflate(Resource.Layout.partial_incomplete_collections_cell, parent, false);
            return new EligibleSelectedVehicleCellViewHolder(itemView);
        }

        private Org.Ixretix.Stickyheaders.SectioningAdapter.HeaderViewHolder CreateHeaderViewHolder(ViewGroup parent, int sectionIndex)
        {
            var headerView = LayoutInflater.Inflate(Resource.Layout.partial_collection_eligible_header_cell, parent, false);
            return new ElligibleVehicleGroupViewHolder(headerView);
        }

        private void BindHeaderViewHolder(Org.Ixretix.Stickyheaders.SectioningAdapter.HeaderViewHolder viewHolder, int sectionIndex,
            int headerUserType)
        {
            // The cast holds because every header holder comes from CreateHeaderViewHolder.
            var headerViewHolder = (ElligibleVehicleGroupViewHolder)viewHolder;
            // Reads straight from the current DisplayedLocationGroups, so section indexes must
            // stay in step with that collection.
            var group = _viewModel.DisplayedLocationGroups[sectionIndex].Key;
            headerViewHolder.Bind(group);
        }

        private Org.Ixretix.Stickyheaders.SectioningAdapter.ItemViewHolder CreateItemViewHolder(ViewGroup parent, int sectionIndex)
        {
            var headerView = LayoutInflater.Inflate(Resource.Layout.partial_eligible_for_collection_cell, parent, false);
            return new ElligibleVehicleCellViewHolder(headerView);
        }

        private void BindItemViewHolder(Org.Ixretix.Stickyheaders.SectioningAdapter.ItemViewHolder viewHolder, int groupPosition, int itemPosition, int viewType)
        {
            var itemViewHolder = (ElligibleVehicleCellViewHolder)viewHolder;
            // For example, groupPosition 1 with itemPosition 0 binds the first vehicle of the
            // second location group.
            var item = _viewModel.DisplayedLocationGroups[groupPosition][itemPosition];
            itemViewHolder.Bind(item);
        }

        private void SetBindings()
        {
            // These texts are assigned once and are not bound, so later changes in the view model
            // do not show.
            _noContentView.SetTitle(_viewModel.EligibleForCollectionVehiclesNoContentTitle);
            _noContentView.Text = _viewModel.EligibleForCollectionVehiclesNoContentMessage;

            _clearSelectionsTextView.Text = _viewModel.ClearSelectionsButtonText;
            _bookCollectionButton.Text = _viewModel.BookCollectionButtonText;

            // One-way binding: each change to NumberOfSelectedVehicles rewrites the counter text.
            _bindings.Add(this.SetBinding(() => _viewModel.NumberOfSelectedVehicles,
                () => _numberOfSelectionsTextView.Text));
            // The two visibility flags drive handlers rather than direct property bindings,
            // because each one touches more than one view or starts a transition.
            _bindings.Add(this.SetBinding(() => _viewModel.ShouldDisplayNoContentView).WhenSourceChanges(UpdateNoContentVisibility));
            _bindings.Add(this.SetBinding(() => _viewModel.ShouldDisplayBottomSection).WhenSourceChanges(HandleBottomSectionVisibility));

            // Detachable hookups return info that OnDestroyView uses to remove the click handlers.
            _eventToCommandInfo.Add(_bookCollectionButton.SetDetachableCommand(_viewModel.BookCollectionCommand));
            _eventToCommandInfo.Add(_clearSelectionsTextView.SetDetachableClickCommand(_viewModel.ClearSelectionsCommand));
        }

        private void HandleBottomSectionVisibility()
        {
            _selectedVehiclesBottomView.Visibility = BindingConverters.VisibilityGoneConverter(_viewModel.ShouldDisplayBottomSection);
            // Animates the content layout as the bottom panel appears or disappears.
            TransitionManager.BeginDelayedTransition(_contentView, _bottomViewTransition);
        }

        private void UpdateNoContentVisibility()
        {
            // The content and the no-content view are kept mutually exclusive: exactly one of them
            // is visible.
            _contentView.Visibility = BindingConverters.VisibilityGoneConverter(!_viewModel.ShouldDisplayNoContentView);
            _noContentView.Visibility = BindingConverters.VisibilityGoneConverter(_viewModel.ShouldDisplayNoContentView);
        }
    }
}
