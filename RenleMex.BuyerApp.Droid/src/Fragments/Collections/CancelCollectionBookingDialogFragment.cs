/*
 * Shows a full-screen, non-cancelable confirmation for cancelling a collection booking, driven by
 * a view model that outlives the dialog. NewInstance stores the input as JSON in the arguments,
 * OnCreate reads it back to get or create the view model, and OnCreateDialog inflates the layout,
 * wires the vehicle list adapter and applies bindings before building the dialog. The view model
 * can navigate only between OnStart and OnStop, when it holds this fragment as its navigation
 * service. On a finished cancellation it dismisses the dialog and posts a fragment result for the
 * host to observe.
 */
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Autofac;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Collections;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using GalaSoft.MvvmLight.Helpers;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;
using DialogFragment = AndroidX.Fragment.App.DialogFragment;

namespace RenleMex.BuyerApp.Droid.Fragments.Collections
{
    /// <summary>
    /// Full-screen confirmation for cancelling a collection booking, listing the vehicles involved
    /// and showing a network error panel on failure.
    /// </summary>
    public class CancelCollectionBookingDialogFragment : DialogFragment, CancelCollectionBookingViewModel.INavigationService
    {
        #region Variables

        /// <summary>
        /// Argument key for the JSON-serialized input; NewInstance and OnCreate must use the same
        /// key.
        /// </summary>
        private const string InputKey = "CancelBookingInput";

        /// <summary>
        /// One entry per button-to-command link made in SetBindings, kept so each link can be
        /// detached later.
        /// </summary>
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();
        /// <summary>
        /// Holds the two MvvmLight bindings made in SetBindings so this fragment keeps them
        /// referenced for its own lifetime.
        /// </summary>
        private readonly List<GalaSoft.MvvmLight.Helpers.Binding> _bindings = new List<GalaSoft.MvvmLight.Helpers.Binding>();

        private ViewGroup _cancelAvailableLayout;
        private TextView _cancelBookingReferenceWarningText;
        private TextView _cancelBookingReferenceText;
        private TextView _cancelBookingVehiclesWarningText;
        private RecyclerView _cancelBookingVehiclesRecyclerView;
        private ViewGroup _cancelBookingNetworkError;
        private TextView _cancelBookingNetworkErrorTitle;
        private TextView _cancelBookingNetworkErrorText;
        private Button _cancelBookingButton;
        private Button _backButton;
        /// <summary>
        /// Built in OnCreateDialog from the view model's BookedVehicles, using the holder factory
        /// and bind methods at the end of this class.
        /// </summary>
        private ObservingPlainRecyclerViewAdapter<BookCollectionVehicleViewModel> _bookedVehiclesListAdapter;
        private CancelCollectionBookingViewModel _viewModel;

        #endregion

        #region Constructor

        /// <summary>
        /// OnCreate reads the input back from these arguments under InputKey, so the fragment
        /// should be created through this method rather than its constructor.
        /// </summary>
        public static CancelCollectionBookingDialogFragment NewInstance(CancelCollectionBookingViewModel.CancelCollectionBookingInput input)
        {
            var fragment = new CancelCollectionBookingDialogFragment();
            var arguments = new Bundle();
            arguments.PutAsSerializedJson(InputKey, input);
            fragment.Arguments = arguments;

            return fragment;
        }

        #endregion

        #region CancelCollectionBookingViewModel.INavigationService methods

        /// <summary>
        /// Reached only through the view model's navigation service, which is set while the
        /// fragment is started.
        /// </summary>
        public void DismissScreenWithCancelCollectionStatus()
        {
            Dismiss();
            // Posts an empty result keyed by this class name on the activity's fragment manager;
            // listeners must register with that same key.
            Activity.SupportFragmentManager.SetFragmentResult(nameof(CancelCollectionBookingDialogFragment), Bundle.Empty);
        }

        #endregion

        #region Fragment lifecycle

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var input = Arguments.GetFromSerializedJson<CancelCollectionBookingViewModel.CancelCollectionBookingInput>(InputKey);
            // The provider keeps the view model across recreation, so the input is used only the
            // first time.
            _viewModel = ViewModelProviders.Of(this).Get(() => DependencyLocator.Current.CreateCancelCollectionBookingViewModel(input));
        }

        /// <summary>
        /// Runs after OnCreate in the fragment lifecycle, so _viewModel is already set when the
        /// adapter and bindings read from it here.
        /// </summary>
        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var view = LayoutInflater.From(Activity).Inflate(Resource.Layout.fragment_cancel_booking, root: null);

            _cancelAvailableLayout = view.FindViewById<ViewGroup>(Resource.Id.cancel_booking_available_layout);

            _cancelBookingReferenceWarningText = view.FindViewById<TextView>(Resource.Id.cancel_booking_reference_warning);
            _cancelBookingReferenceText = view.FindViewById<TextView>(Resource.Id.cancel_booking_reference);
            _cancelBookingVehiclesWarningText = view.FindViewById<TextView>(Resource.Id.cancel_booking_vehicles_warning);
            _cancelBookingVehiclesRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.cancel_booking_vehicles_recycler_view);

            _cancelBookingNetworkError = view.FindViewById<ViewGroup>(Resource.Id.cancel_booking_network_error);
            _cancelBookingNetworkErrorTitle = view.FindViewById<TextView>(Resource.Id.cancel_booking_network_error_title);
            _cancelBookingNetworkErrorText = view.FindViewById<TextView>(Resource.Id.cancel_booking_network_error_summary);

            // The adapter observes BookedVehicles, so list changes in the view model update the
            // rows.
            _bookedVehiclesListAdapter = _viewModel.BookedVehicles.GetRecyclerViewAdapter(CreateVehicleViewHolder, BindVehicleViewHolder);

            _cancelBookingVehiclesRecyclerView.SetAdapter(_bookedVehiclesListAdapter);
            // A default LinearLayoutManager lays the vehicle rows out as a vertical list.
            _cancelBookingVehiclesRecyclerView.SetLayoutManager(new LinearLayoutManager(this.Context));
            // Item animations are turned off, so list changes appear without animating.
            _cancelBookingVehiclesRecyclerView.SetItemAnimator(null);

            // The buttons must be found before SetBindings, which sets their text and commands.
            _cancelBookingButton = view.FindViewById<Button>(Resource.Id.cancel_booking_cancel_button);
            _backButton = view.FindViewById<Button>(Resource.Id.cancel_booking_back_button);

            SetBindings();

            var builder = new AlertDialog.Builder(Activity, Resource.Style.FullScreenDialogStyle);
            builder.SetView(view);
            var dialog = builder.Create();
            // Non-cancelable, so leaving goes through the back button's DismissCommand.
            Cancelable = false;

            return dialog;
        }

        /// <summary>
        /// Attaching here and clearing in OnStop means the view model can dismiss the dialog or
        /// post the result only while it is visible.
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

        #endregion

        #region Private methods

        /// <summary>
        /// The texts are copied from the view model once, so later changes to them do not reach the
        /// screen; only CancelInProgress and ShouldDisplayErrorMessage are observed.
        /// </summary>
        private void SetBindings()
        {
            _cancelBookingReferenceWarningText.Text = _viewModel.BookingReferenceWarning;
            _cancelBookingReferenceText.Text = _viewModel.BookingReferenceText;
            _cancelBookingVehiclesWarningText.Text = _viewModel.BookedVehiclesWarning;

            // The error texts are filled in up front even when no error is shown, so the panel
            // only needs its visibility toggled.
            _cancelBookingNetworkErrorTitle.Text = _viewModel.ErrorTitle;
            _cancelBookingNetworkErrorText.Text = _viewModel.ErrorMessage;

            _cancelBookingButton.Text = _viewModel.CancelButtonTitle;
            _backButton.Text = _viewModel.BackButtonTitle;

            // The cancel button is disabled while a cancellation runs, blocking duplicate
            // requests.
            _bindings.Add(this.SetBinding(() => _viewModel.CancelInProgress, () => _cancelBookingButton.Enabled)
                              .ConvertSourceToTarget(Core.Helpers.BindingConverters.BooleanNegationConverter));

            // The network error panel is gone unless the view model reports an error.
            _bindings.Add(this.SetBinding(() => _viewModel.ShouldDisplayErrorMessage, () => _cancelBookingNetworkError.Visibility)
                              .ConvertSourceToTarget(Droid.Helpers.BindingConverters.VisibilityGoneConverter));

            // The cancel button runs CancelBookingCommand and the back button runs DismissCommand,
            // the only way out of this non-cancelable dialog.
            _eventToCommandInfo.Add(_cancelBookingButton.SetDetachableClickCommand(_viewModel.CancelBookingCommand));
            _eventToCommandInfo.Add(_backButton.SetDetachableClickCommand(_viewModel.DismissCommand));
        }

        /// <summary>
        /// The cast assumes every holder came from CreateVehicleViewHolder; another holder type
        /// would throw on Bind.
        /// </summary>
        private void BindVehicleViewHolder(RecyclerView.ViewHolder viewHolder, BookCollectionVehicleViewModel viewModel, int position)
        {
            (viewHolder as ViewHolders.Collections.BookCollectionVehicleViewHolder).Bind(viewModel);
        }

        /// <summary>
        /// viewType is ignored, so every row uses the same booked-vehicle layout and holder type,
        /// which BindVehicleViewHolder relies on.
        /// </summary>
        private RecyclerView.ViewHolder CreateVehicleViewHolder(Android.Views.ViewGroup parent, int viewType)
        {
            // The parent supplies layout parameters, but attachToRoot is false because the
            // RecyclerView adds the row to itself.
            var view = LayoutInflater.Inflate(Resource.Layout.row_booked_vehicle, parent, attachToRoot: false);
            return new ViewHolders.Collections.BookCollectionVehicleViewHolder(view);
        }

        #endregion
    }
}
