/*
 * Shows a read-only summary of a collection booking from the host activity's view model, with two
 * acknowledgement checkboxes, a timer warning, an error panel and navigation buttons. OnCreateView
 * looks up every view, fills the vehicle list through an adapter and then calls SetBindings.
 * SetBindings copies the fixed texts once, builds the collector rows once, and stores its bindings
 * and command hooks in two lists. OnDestroyView detaches everything in those lists, so each view
 * creation is paired with one teardown.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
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
using static Android.Views.View;
using AndroidX.Fragment.App;
using Fragment = AndroidX.Fragment.App.Fragment;
using Binding = GalaSoft.MvvmLight.Helpers.Binding;

namespace RenleMex.BuyerApp.Droid.Fragments.Collections
{
    public class CollectionBookingConfirmationFragment : Fragment
    {
        /// <summary>
        /// Command hooks created in SetBindings are kept here so OnDestroyView can detach them all
        /// together.
        /// </summary>
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();
        /// <summary>
        /// Bindings created in SetBindings are kept here for the same detach in OnDestroyView.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();

        private TextView _locationLabelTextView;
        private TextView _locationValueTextView;
        private TextView _collectionMethodTextView;
        private RecyclerView _vehicleListRecyclerView;
        private TextView _dateTimeValueTextView;
        private ImageButton _dateTimeEditButton;
        private ViewGroup _timerWarningLayout;
        private TextView _timerWarningTextView;
        private LinearLayout _collectorListLayout;
        private ImageButton _collectorsEditButton;
        private RelativeLayout _storageFeeCheckboxLayout;
        private CheckBox _storageFeeCheckbox;
        private TextView _storageFeeMessage;
        private CheckBox _bookingRefCheckbox;
        private TextView _bookingFeeMessage;
        private ViewGroup _confirmationErrorLayout;
        private TextView _errorTitleTextView;
        private TextView _errorMessageTextView;
        private Button _continueButton;
        private Button _backButton;

        private ObservingPlainRecyclerViewAdapter<BookCollectionVehicleViewModel> _vehicleListAdapter;

        /// <summary>
        /// Casts the host on every access, so the fragment only works inside
        /// BookCollectionActivity: another host throws InvalidCastException, and a detached
        /// fragment (null Activity) throws NullReferenceException here.
        /// </summary>
        private BookCollectionViewModel ViewModel => ((BookCollectionActivity)Activity).ViewModel;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_collection_booking_confirmation, container, false);

            _locationLabelTextView = view.FindViewById<TextView>(Resource.Id.tv_booking_confirmation_location_label);
            _locationValueTextView = view.FindViewById<TextView>(Resource.Id.tv_booking_confirmation_location_value);
            _collectionMethodTextView = view.FindViewById<TextView>(Resource.Id.tv_booking_confirmation_collection_method);
            _vehicleListRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.booking_confirmation_vehicle_list_recycler_view);
            _dateTimeValueTextView = view.FindViewById<TextView>(Resource.Id.tv_booking_confirmation_date_time_value);
            _dateTimeEditButton = view.FindViewById<ImageButton>(Resource.Id.booking_confirmation_date_time_edit_button);
            _timerWarningLayout = view.FindViewById<RelativeLayout>(Resource.Id.booking_confirmation_timer_warning_layout);
            _timerWarningTextView = view.FindViewById<TextView>(Resource.Id.booking_confirmation_timer_warning_text);
            _collectorListLayout = view.FindViewById<LinearLayout>(Resource.Id.booking_confirmation_collector_list_layout);
            _collectorsEditButton = view.FindViewById<ImageButton>(Resource.Id.booking_confirmation_collector_edit_button);
            _storageFeeCheckboxLayout = view.FindViewById<RelativeLayout>(Resource.Id.booking_confirmation_storage_fee_layout);
            _storageFeeCheckbox = view.FindViewById<CheckBox>(Resource.Id.booking_confirmation_storage_fee_checkbox);
            _storageFeeMessage = view.FindViewById<TextView>(Resource.Id.cb_storage_fee_message);
            _bookingRefCheckbox = view.FindViewById<CheckBox>(Resource.Id.cb_booking_ref_checkbox);
            _bookingFeeMessage = view.FindViewById<TextView>(Resource.Id.cb_booking_fee_message);
            // Tapping the message text flips its checkbox, so the whole sentence acts as a larger
            // tap target for that box.
            _storageFeeMessage.Click += UpdateStorageFeeCheckbox;
            _bookingFeeMessage.Click += UpdateBookingRefCheckbox;
            _confirmationErrorLayout = view.FindViewById<ViewGroup>(Resource.Id.dialog_error_booking_confirmation_layout);
            _errorTitleTextView = view.FindViewById<TextView>(Resource.Id.tv_collection_method_error_title);
            _errorMessageTextView = view.FindViewById<TextView>(Resource.Id.tv_collection_method_error_message);
            _continueButton = view.FindViewById<Button>(Resource.Id.booking_confirmation_continue_button);
            _backButton = view.FindViewById<Button>(Resource.Id.booking_confirmation_back_button);

            // Every view used by the adapter setup and by SetBindings must already be looked up,
            // so these calls come after all the FindViewById lookups.
            SetupVehiclesRecyclerView();

            SetBindings();

            return view;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            _eventToCommandInfo.DetachAll();
            _bindings.DetachAll();
        }

        private void SetupVehiclesRecyclerView()
        {
            // The adapter is built over the view model's VehiclesToBeBooked collection, with the
            // two callbacks below creating and filling each row.
            _vehicleListAdapter = ViewModel.VehiclesToBeBooked
                .GetRecyclerViewAdapter(CreateVehicleViewHolder, BindVehicleViewHolder);

            _vehicleListRecyclerView.SetAdapter(_vehicleListAdapter);
            // A LinearLayoutManager without an orientation argument lays the rows out vertically.
            _vehicleListRecyclerView.SetLayoutManager(new LinearLayoutManager(Context));
        }

        /// <summary>
        /// viewType is ignored, so every vehicle row uses the same layout and holder type.
        /// </summary>
        private RecyclerView.ViewHolder CreateVehicleViewHolder(ViewGroup parent, int viewType)
        {
            View view = LayoutInflater.Inflate(Resource.Layout.list_item_book_collection_vehicle, parent, false);
            return new BookCollectionVehicleViewHolder(view);
        }

        /// <summary>
        /// Holders only come from CreateVehicleViewHolder, so the cast always yields a
        /// BookCollectionVehicleViewHolder.
        /// </summary>
        private void BindVehicleViewHolder(RecyclerView.ViewHolder viewHolder, BookCollectionVehicleViewModel viewModel, int position)
        {
            (viewHolder as BookCollectionVehicleViewHolder).Bind(viewModel);
        }

        private void SetBindings()
        {
            // These are one-time copies, so later changes to these view model properties do not
            // reach the screen until the view is rebuilt.
            _locationLabelTextView.Text = ViewModel.CollectionLocationText;
            _locationValueTextView.Text = ViewModel.CollectionLocation;
            _collectionMethodTextView.Text = ViewModel.DetailsPageCollectionMethodText;
            _dateTimeValueTextView.Text = ViewModel.TimeslotText;
            _storageFeeMessage.Text = ViewModel.StorageFeeCheckboxMessage;
            // Text is set first. The bold placeholder and the link text are then each located
            // inside that message and styled.
            _storageFeeMessage.BoldSubstring(ViewModel.StorageFeeCheckboxBoldPlaceholder);
            _storageFeeMessage.AddUnderlineLink(
                ViewModel.StorageFeesMessageLinkText,
                ViewModel.StorageFeesLinkForConfirmation,
                Resource.Color.azureRadience);
            _bookingFeeMessage.Text = ViewModel.BookingRefCheckboxMessage;
            _errorTitleTextView.Text = ViewModel.BookingRequestErrorTitle;
            _errorMessageTextView.Text = ViewModel.BookingRequestErrorText;

            // Collector rows are built once here. Unlike the details screen, this list does not
            // follow later changes to Drivers.
            SetupCollectorsList();
            _backButton.Text = ViewModel.BackToCollectionsButtonTitle;

            // No code path resets the typeface. A fresh view from OnCreateView starts with the
            // layout's normal style.
            if (ViewModel.ShouldHighlightTimeslotOnConfirmation)
            {
                _dateTimeValueTextView.SetTypeface(_dateTimeValueTextView.Typeface, TypefaceStyle.BoldItalic);
            }

            // The first two bindings take the checkboxes' Checked state as source and the view
            // model flags as target. The third copies the button title to the button. The fourth
            // has no target and runs UpdateTimerMessage whenever the message changes. The fifth
            // converts the error flag into the error panel's Visibility.
            _bindings.AddRange(new Binding[]{
                this.SetBinding(() => _storageFeeCheckbox.Checked, () => ViewModel.StorageFeesChecked),
                this.SetBinding(() => _bookingRefCheckbox.Checked, () => ViewModel.BookingRefChecked),

                //One Way Bindings
                this.SetBinding(() => ViewModel.ConfirmBookingButtonTitle, () => _continueButton.Text),

                // Timeslot expiration disclaimer bindings
                this.SetBinding(() => ViewModel.TimeslotExpirationMessage)
                    .WhenSourceChanges(UpdateTimerMessage),

                //Booking Request Failure
                this.SetBinding(() => ViewModel.ShouldDisplayBookingRequestErrorDisclaimer, () => _confirmationErrorLayout.Visibility)
                    .ConvertSourceToTarget(BindingConverters.VisibilityGoneConverter)
                    
            });

            // The image buttons use SetDetachableClickCommand and the text buttons use
            // SetDetachableCommand. Each result is kept for detaching in OnDestroyView.
            _eventToCommandInfo.AddRange(new[]
            {
                _dateTimeEditButton.SetDetachableClickCommand(ViewModel.EditCollectionDateAndTimeCommand),
                _collectorsEditButton.SetDetachableClickCommand(ViewModel.EditCollectionCollectorsCommand),
                _continueButton.SetDetachableCommand(ViewModel.CollectionConfirmationPageContinueCommand),
                _backButton.SetDetachableCommand(ViewModel.BackToCollectionsCommand),
            });
        }

        /// <summary>
        /// Appends one ConfirmationDriverView per driver, in list order. For example, three drivers
        /// give three rows bound to Drivers[0], Drivers[1] and Drivers[2]. With no drivers, nothing
        /// is added. Rows are appended to whatever is already in the layout, so this relies on a
        /// freshly inflated, empty container.
        /// </summary>
        private void SetupCollectorsList()
        {
            int numberOfViewsRequired = ViewModel.Drivers.Count;

            for (int i = 0; i < numberOfViewsRequired; i++)
            {
                var driverView = new ConfirmationDriverView(Context);
                driverView.Bind(ViewModel.Drivers[i]);
                _collectorListLayout.AddView(driverView);
            }
        }

        /// <summary>
        /// Visibility depends on TimeslotExpirationTime, not on the message that triggered the
        /// call. A null or empty time hides the warning. Otherwise the full message is shown with
        /// the time portion in bold, for example "10:15" inside "Slot held until 10:15".
        /// </summary>
        void UpdateTimerMessage()
        {
            if(!string.IsNullOrEmpty(ViewModel.TimeslotExpirationTime))
            {
                _timerWarningLayout.Visibility = ViewStates.Visible;
                _timerWarningTextView.Text = ViewModel.TimeslotExpirationMessage;
                _timerWarningTextView.BoldSubstring(ViewModel.TimeslotExpirationTime);
            }
            else
            {
                _timerWarningLayout.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Handler for taps on the booking message text: it inverts the checkbox's current state.
        /// </summary>
        private void UpdateBookingRefCheckbox(object sender, EventArgs e)
        {
            _bookingRefCheckbox.Checked = !_bookingRefCheckbox.Checked;
        }

        /// <summary>
        /// Handler for taps on the storage fee message text. It works the same way as the booking
        /// reference toggle.
        /// </summary>
        private void UpdateStorageFeeCheckbox(object sender, EventArgs e)
        {
            _storageFeeCheckbox.Checked = !_storageFeeCheckbox.Checked;
        }
    }

}
