/*
 * Collects the details for a collection booking: location, method, vehicle list, a timeslot
 * picker, a storage fee notice with a link, a timer warning and an editable list of collector
 * rows. The collector rows are kept in step with the view model's Drivers collection. OnCreateView
 * looks up the views, sets up the vehicle adapter, subscribes to Drivers.CollectionChanged and
 * sets bindings. OnViewStateRestored, which runs after the view exists, then creates and binds the
 * driver rows. OnDestroyView removes the subscription and detaches the bindings and commands,
 * pairing one teardown with each view creation.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Collections;
using RenleMex.BuyerApp.Droid.Activities;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using BindingConverters = RenleMex.BuyerApp.Droid.Helpers.BindingConverters;
using RenleMex.BuyerApp.Droid.ViewHolders.Collections;
using RenleMex.BuyerApp.Droid.Views;
using GalaSoft.MvvmLight.Helpers;
using AndroidX.Fragment.App;
using Fragment = AndroidX.Fragment.App.Fragment;
using Binding = GalaSoft.MvvmLight.Helpers.Binding;

namespace RenleMex.BuyerApp.Droid.Fragments.Collections
{
    public class CollectionBookingDetailsFragment : Fragment
    {
        /// <summary>
        /// Command hooks from SetBindings are kept here and detached in OnDestroyView.
        /// </summary>
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();
        /// <summary>
        /// Bindings from SetBindings are kept here and detached in OnDestroyView.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();

        private TextView _locationLabelTextView;
        private TextView _locationValueTextView;
        private TextView _collectionMethodTextView;
        private RecyclerView _vehicleListRecyclerView;
        private ViewGroup _timeslotPickerViewGroup;
        private TextView _dateTimeLabelTextView;
        private TextView _dateTimeValueTextView;
        private ImageButton _dateTimeSelectionButton;
        private TextView _storageFeesText;
        private ViewGroup _timerWarningLayout;
        private TextView _timerWarningTextView;
        private LinearLayout _collectorListLayout;
        private ImageButton _addDriverButton;
        private Button _continueButton;
        private Button _cancelButton;

        private ObservingPlainRecyclerViewAdapter<BookCollectionVehicleViewModel> _vehicleListAdapter;

        /// <summary>
        /// The host must be BookCollectionActivity. Any other host, or no host, makes this property
        /// throw.
        /// </summary>
        private BookCollectionViewModel ViewModel => ((BookCollectionActivity)Activity).ViewModel;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_collection_booking_details, container, false);

            _locationLabelTextView = view.FindViewById<TextView>(Resource.Id.tv_booking_details_location_label);
            _locationValueTextView = view.FindViewById<TextView>(Resource.Id.tv_booking_details_location_value);
            _collectionMethodTextView = view.FindViewById<TextView>(Resource.Id.tv_booking_details_collection_method);
            _vehicleListRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.booking_details_vehicle_list_recycler_view);
            _timeslotPickerViewGroup = view.FindViewById<ViewGroup>(Resource.Id.booking_details_timeslot_picker_layout);
            _dateTimeLabelTextView = view.FindViewById<TextView>(Resource.Id.tv_booking_details_date_time_label);
            _dateTimeValueTextView = view.FindViewById<TextView>(Resource.Id.tv_booking_details_date_time_value);
            _dateTimeSelectionButton = view.FindViewById<ImageButton>(Resource.Id.booking_details_date_time_selection_button);
            _storageFeesText = view.FindViewById<TextView>(Resource.Id.tv_booking_details_storage_fee_text);
            _timerWarningLayout = view.FindViewById<ViewGroup>(Resource.Id.booking_details_timer_warning_layout);
            _timerWarningTextView = view.FindViewById<TextView>(Resource.Id.booking_details_timer_warning_text);
            _collectorListLayout = view.FindViewById<LinearLayout>(Resource.Id.booking_details_collector_list_layout);
            _addDriverButton = view.FindViewById<ImageButton>(Resource.Id.button_booking_details_add_driver);
            _continueButton = view.FindViewById<Button>(Resource.Id.booking_details_continue_button);
            _cancelButton = view.FindViewById<Button>(Resource.Id.booking_details_cancel_button);

            SetupVehiclesRecyclerView();

            // Subscribed once per view creation and unsubscribed in OnDestroyView. Without the
            // removal, a recreated view would add a second handler, and each change would then add
            // or remove rows twice.
            ViewModel.Drivers.CollectionChanged += OnCollectionChanged;
            SetBindings();

            return view;
        }

        /// <summary>
        /// Runs after OnCreateView on every view creation, not only after a restore. Driver rows
        /// are therefore added and bound here whether or not saved state exists.
        /// </summary>
        public override void OnViewStateRestored(Bundle savedInstanceState)
        {
            base.OnViewStateRestored(savedInstanceState);
            // Row i is bound to Drivers[i] for every current driver.
            AddDrivers();
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            ViewModel.Drivers.CollectionChanged -= OnCollectionChanged;
            _eventToCommandInfo.DetachAll();
            _bindings.DetachAll();
        }

        /// <summary>
        /// Moves focus to the collector field of the first row. This requires at least one row to
        /// exist, because GetChildAt(0) returns null on an empty layout.
        /// </summary>
        public void StartEditingCollectors()
        {
            ((DriverView)_collectorListLayout.GetChildAt(0)).RequestFocusForCollectorField();
        }

        /// <summary>
        /// Keeps row i matched to Drivers[i]. Only Add and Remove are handled; Replace, Move and
        /// Reset leave the rows unchanged.
        /// </summary>
        private void OnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                // The new row is always appended at the end. It lines up with NewStartingIndex
                // when the driver was appended: growing from 2 to 3 drivers gives index 2, and the
                // new third row is bound to Drivers[2].
                _collectorListLayout.AddView(CreateDriverView());

                (_collectorListLayout.GetChildAt(e.NewStartingIndex) as DriverView).Bind(ViewModel.Drivers[e.NewStartingIndex]);
            }

            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                // Removing Drivers[1] out of three removes the second row. The third row then
                // shifts to index 1, matching the shifted list.
                View child = _collectorListLayout.GetChildAt(e.OldStartingIndex);
                _collectorListLayout.RemoveView(child);
            }
        }

        private void SetupVehiclesRecyclerView()
        {
            _vehicleListAdapter = ViewModel.VehiclesToBeBooked
                .GetRecyclerViewAdapter(CreateVehicleViewHolder, BindVehicleViewHolder);

            _vehicleListRecyclerView.SetAdapter(_vehicleListAdapter);
            _vehicleListRecyclerView.SetLayoutManager(new LinearLayoutManager(Context));
        }

        private RecyclerView.ViewHolder CreateVehicleViewHolder(ViewGroup parent, int viewType)
        {
            // Every row uses the same layout, whatever viewType is passed in.
            View view = LayoutInflater.Inflate(Resource.Layout.list_item_book_collection_vehicle, parent, false);
            return new BookCollectionVehicleViewHolder(view);
        }

        private void BindVehicleViewHolder(RecyclerView.ViewHolder viewHolder, BookCollectionVehicleViewModel viewModel, int position)
        {
            (viewHolder as BookCollectionVehicleViewHolder).Bind(viewModel);
        }

        /// <summary>
        /// The fixed labels and button titles are copied once. Only the values bound below follow
        /// later view model changes.
        /// </summary>
        private void SetBindings()
        {
            _locationLabelTextView.Text = ViewModel.CollectionLocationText;
            _locationValueTextView.Text = ViewModel.CollectionLocation;
            _collectionMethodTextView.Text = ViewModel.DetailsPageCollectionMethodText;
            _dateTimeLabelTextView.Text = ViewModel.DateAndTimeText;
            _storageFeesText.Text = ViewModel.StorageFeesTextMessage;
            _storageFeesText.AddUnderlineLink(ViewModel.StorageFeesMessageLinkText,
                                              ViewModel.StorageFeesLinkForDetails,
                                              Resource.Color.azureRadience);

            _continueButton.Text = ViewModel.ContinueButtonTitle;
            _cancelButton.Text = ViewModel.BackToCollectionsButtonTitle;
            // Colors the mandatory marker inside the label text set earlier. The text must be in
            // place before the marker can be found and colored.
            _dateTimeLabelTextView.ColorSubstring(ViewModel.MandatorySymbolPlaceholder, Resource.Color.redApple);

            // The timeslot text follows the view model as the picker changes it. Here the
            // warning's visibility has its own binding, unlike the confirmation screen, where
            // UpdateTimerMessage toggles it.
            _bindings.AddRange(new Binding[]
            {
                // One Way Bindings
                this.SetBinding(() => ViewModel.TimeslotText, () => _dateTimeValueTextView.Text),

                // Timeslot expiration disclaimer bindings
                this.SetBinding(() => ViewModel.ShouldDisplayTimerMessageDisclaimer, () => _timerWarningLayout.Visibility)
                    .ConvertSourceToTarget(BindingConverters.VisibilityGoneConverter),

                this.SetBinding(() => ViewModel.TimeslotExpirationMessage)
                    .WhenSourceChanges(UpdateTimerMessage),
            });

            // The click command sits on the whole timeslot picker group, so a tap anywhere in that
            // area opens the selection.
            _eventToCommandInfo.AddRange(new[]
            {
                _addDriverButton.SetDetachableClickCommand(ViewModel.AddDriverCommand),
                _timeslotPickerViewGroup.SetDetachableClickCommand(ViewModel.SetTimeslotCommand),
                _cancelButton.SetDetachableCommand(ViewModel.BackToCollectionsCommand),
                _continueButton.SetDetachableCommand(ViewModel.CollectionDetailsPageContinueCommand),
            });
        }

        /// <summary>
        /// Only refreshes the text and leaves visibility to the ShouldDisplayTimerMessageDisclaimer
        /// binding. A null or empty time leaves the previous text in place.
        /// </summary>
        void UpdateTimerMessage()
        {
            if (!string.IsNullOrEmpty(ViewModel.TimeslotExpirationTime))
            {
                _timerWarningTextView.Text = ViewModel.TimeslotExpirationMessage;
                _timerWarningTextView.BoldSubstring(ViewModel.TimeslotExpirationTime);
            }
        }

        private void AddDrivers()
        {
            int totalDrivers = ViewModel.Drivers.Count;

            // Row creation is delegated to AddViewsIfNeeded with CreateDriverView as the factory.
            // The loop then binds each of the first totalDrivers children to the driver at the
            // same index.
            _collectorListLayout.AddViewsIfNeeded(totalDrivers, CreateDriverView);

            for (int i = 0; i < totalDrivers; i++)
            {
                (_collectorListLayout.GetChildAt(i) as DriverView).Bind(ViewModel.Drivers[i]);
            }
        }

        /// <summary>
        /// Factory shared by AddDrivers and the Add branch of OnCollectionChanged, so both paths
        /// produce the same row type that the casts expect.
        /// </summary>
        private View CreateDriverView()
        {
            return new DriverView(Context);
        }
    }
}
