/*
 * Runs the collection-method step of booking a collection. It shows the vehicles being booked in a
 * vertical list and the method tiles in a three-column grid, and fills labels, visibility and
 * buttons from the view model owned by the hosting BookCollectionActivity. A tile tap moves from
 * the adapter's SelectedItem, through a binding, into CollectionMethodTileTappedCommand. Both
 * adapters must exist before SetBindings runs, because one binding observes the tile adapter.
 */
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using GalaSoft.MvvmLight.Helpers;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Collections;
using RenleMex.BuyerApp.Droid.Extensions;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace RenleMex.BuyerApp.Droid.Fragments.Collections
{
    public class CollectionMethodSelectionFragment : Fragment
    {
        /// <summary>
        /// Stores the event-to-command links created in SetBindings, so they stay referenced for as
        /// long as the fragment lives.
        /// </summary>
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();
        /// <summary>
        /// Stores the bindings so they stay referenced. An MVVM Light binding that nothing holds
        /// can be garbage-collected and stop updating.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();

        /// <summary>
        /// Casts the host Activity on every read. This works only while the fragment is attached to
        /// a BookCollectionActivity; any other host throws an InvalidCastException.
        /// </summary>
        private BookCollectionViewModel ViewModel => ((Activities.BookCollectionActivity)Activity).ViewModel;

        private TextView _locationLabelTextView;
        private TextView _locationValueTextView;
        private TextView _collectionMethodInfoLabelTextView;
        private RecyclerView _vehicleList;
        private RecyclerView _collectionMethods;
        private ViewGroup _editCollectionMethodUnavailableLayout;
        private TextView _editCollectionMethodUnavailableText;
        private Button _continueButton;
        private Button _cancelButton;
        private ImageButton _collectionMethodHelpButton;

        private Adapters.ObservingPlainRecyclerViewAdapter<BookCollectionVehicleViewModel> _vehicleListAdapter;
        private Adapters.ObservingPlainRecyclerViewAdapter<CollectionMethodTileViewModel> _collectionMethodsAdapter;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Passes attachToRoot as false because the fragment manager adds the returned view to
            // the container itself.
            View view = inflater.Inflate(Resource.Layout.fragment_select_collection_type, container, false);

            _locationLabelTextView = view.FindViewById<TextView>(Resource.Id.location_label_text_view);
            _locationValueTextView = view.FindViewById<TextView>(Resource.Id.location_value_text_view);
            _collectionMethodInfoLabelTextView = view.FindViewById<TextView>(Resource.Id.collection_method_info_label_text_view);
            _collectionMethodHelpButton = view.FindViewById<ImageButton>(Resource.Id.collection_method_help_button);
            _editCollectionMethodUnavailableLayout = view.FindViewById<ViewGroup>(Resource.Id.edit_collection_unavailable_layout);
            _editCollectionMethodUnavailableText = view.FindViewById<TextView>(Resource.Id.edit_collection_unavailable_text_view);
            _continueButton = view.FindViewById<Button>(Resource.Id.continue_button);
            _cancelButton = view.FindViewById<Button>(Resource.Id.cancel_button);
            _vehicleList = view.FindViewById<RecyclerView>(Resource.Id.collected_vehicle_list);
            _collectionMethods = view.FindViewById<RecyclerView>(Resource.Id.collection_methods_recycler_view);

            // This order matters: SetBindings reads _collectionMethodsAdapter, so the adapters
            // must be built first.
            SetupVehiclesRecyclerView();
            SetupCollectionMethodsRecyclerView();
            SetBindings();

            return view;
        }

        private void SetupVehiclesRecyclerView()
        {
            // The adapter calls CreateVehicleViewHolder to inflate a row and BindVehicleViewHolder
            // to fill each position from VehiclesToBeBooked.
            _vehicleListAdapter = ViewModel.VehiclesToBeBooked.GetRecyclerViewAdapter<BookCollectionVehicleViewModel>(
                CreateVehicleViewHolder,
                BindVehicleViewHolder);
            _vehicleList.SetAdapter(_vehicleListAdapter);
            _vehicleList.SetLayoutManager(new LinearLayoutManager(Context));
        }

        private void SetupCollectionMethodsRecyclerView()
        {
            _collectionMethodsAdapter = ViewModel.CollectionMethodTiles.GetRecyclerViewAdapter<CollectionMethodTileViewModel>(
                CreateCollectionMethodViewHolder,
                BindCollectionMethodViewHolder);
            _collectionMethods.SetAdapter(_collectionMethodsAdapter);
            // Lays the tiles out three per row, so five tiles fill one full row and two cells of a
            // second row.
            _collectionMethods.SetLayoutManager(new GridLayoutManager(Context, 3));
        }

        private void SetBindings()
        {
            // These texts are copied once, not bound. A later change in the view model shows only
            // when the view is created again.
            _cancelButton.Text = ViewModel.BackToCollectionsButtonTitle;
            _continueButton.Text = ViewModel.ContinueButtonTitle;
            _locationLabelTextView.Text = ViewModel.CollectionLocationText;
            _locationValueTextView.Text = ViewModel.CollectionLocation;
            _editCollectionMethodUnavailableText.Text = ViewModel.CollectionMethodEditUnavailableText;
            // One flag drives three views in opposite directions. When the flag is true, the
            // unavailable message is Visible while the method grid and the help button are Gone.
            // When it is false, the reverse holds. Like the texts above, this is read once.
            _editCollectionMethodUnavailableLayout.Visibility = ViewModel.ShouldDisplayCollectionMethodEditUnavailable
                ? ViewStates.Visible
                : ViewStates.Gone;
            _collectionMethods.Visibility = ViewModel.ShouldDisplayCollectionMethodEditUnavailable
                ? ViewStates.Gone
                : ViewStates.Visible;
            _collectionMethodHelpButton.Visibility = ViewModel.ShouldDisplayCollectionMethodEditUnavailable
                ? ViewStates.Gone
                : ViewStates.Visible;

            // This is an observation, not a two-way binding. Each change of the adapter's
            // SelectedItem calls OnCollectionMethodSelected.
            _bindings.Add(this.SetBinding(() => _collectionMethodsAdapter.SelectedItem).WhenSourceChanges(OnCollectionMethodSelected));
            // This one-way binding copies the info text into the label each time the view model
            // reports that the property changed.
            _bindings.Add(this.SetBinding(() => ViewModel.CollectionMethodPageCollectionMethodText, () => _collectionMethodInfoLabelTextView.Text));

            _eventToCommandInfo.Add(_collectionMethodHelpButton.SetDetachableClickCommand(ViewModel.CollectionMethodHelpCommand));
            _eventToCommandInfo.Add(_cancelButton.SetDetachableCommand(ViewModel.BackToCollectionsCommand));
            _eventToCommandInfo.Add(_continueButton.SetDetachableClickCommand(ViewModel.CollectionMethodPageContinueCommand));
        }

        private void OnCollectionMethodSelected()
        {
            // Passes the selected tile view model as the command parameter, so the view model
            // learns which method was picked.
            ViewModel.CollectionMethodTileTappedCommand.Execute(_collectionMethodsAdapter.SelectedItem);
        }

        /// <summary>
        /// Ignores viewType, since every row in the vehicle list uses the same tile layout.
        /// </summary>
        private RecyclerView.ViewHolder CreateVehicleViewHolder(ViewGroup parent, int viewType)
        {
            return new ViewHolders.Collections.BookCollectionVehicleViewHolder(LayoutInflater.Inflate(Resource.Layout.collected_vehicle_tile, parent, false));
        }

        /// <summary>
        /// The cast holds because CreateVehicleViewHolder is this adapter's only factory. The
        /// position argument is not used.
        /// </summary>
        private void BindVehicleViewHolder(RecyclerView.ViewHolder viewHolder, BookCollectionVehicleViewModel viewModel, int position)
        {
            (viewHolder as ViewHolders.Collections.BookCollectionVehicleViewHolder).Bind(viewModel);
        }

        private RecyclerView.ViewHolder CreateCollectionMethodViewHolder(ViewGroup parent, int viewType)
        {
            return new ViewHolders.Collections.CollectionMethodViewHolder(LayoutInflater.Inflate(Resource.Layout.collection_method_tile, parent, false));
        }

        /// <summary>
        /// This pairs with CreateCollectionMethodViewHolder in the same way as the vehicle methods
        /// above.
        /// </summary>
        private void BindCollectionMethodViewHolder(RecyclerView.ViewHolder viewHolder, CollectionMethodTileViewModel viewModel, int position)
        {
            (viewHolder as ViewHolders.Collections.CollectionMethodViewHolder).Bind(viewModel);
        }
    }
}
