/*
 * Shows the final summary of a delivery booking. NewInstance stores the booking input as JSON in
 * the fragment arguments, and OnCreate reads it back and hands it to the factory that creates the
 * view model. OnCreateView copies the view model's labels and messages into the layout and ties
 * the two buttons to the view model's commands. Between OnStart and OnStop the fragment serves as
 * the navigation service: it either returns to the deliveries flow of a BookDeliveryActivity host
 * or finishes the activity. OnDestroyView releases the button handlers, so a recreated view starts
 * from empty lists.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Deliveries;
using RenleMex.BuyerApp.Droid.Activities;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using GalaSoft.MvvmLight.Helpers;
using AndroidX.Fragment.App;

namespace RenleMex.BuyerApp.Droid.Fragments.Deliveries
{
    public class DeliverySummaryFragment : Fragment, DeliverySummaryViewModel.INavigationService
    {
        /// <summary>
        /// Bundle key under which NewInstance writes the serialized input and OnCreate reads it.
        /// </summary>
        private const string InputKey = "DeliverySummaryInput";
        private DeliverySummaryViewModel _viewModel;
        private TextView _deliverySummaryHeaderTitle;
        private TextView _deliverySummaryHeaderText;
        private TextView _deliverySummaryVehicleLabel;
        private TextView _deliverySummaryVehicleDescription;
        private TextView _deliverySummaryLocationLabel;
        private TextView _deliverySummaryLocation;
        private TextView _deliverySummaryAddressLabel;
        private TextView _deliverySummaryAddress;
        private TextView _deliverySummaryPostcode;
        private TextView _deliverySummaryEndTitle;
        private TextView _deliverySummaryEndMessage;
        private TextView _deliverySummaryQuoteMessage;
        private TextView _deliverySummaryEstimateMessage;
        private Button _deliveriesButton;
        private Button _backButton;
        /// <summary>
        /// Handles returned by SetDetachableCommand, kept so OnDestroyView can detach them.
        /// </summary>
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();
        private readonly List<Binding> _bindings = new List<Binding>();

        /// <summary>
        /// Passes the input through Arguments instead of a field, so the fragment can be recreated
        /// from its arguments alone.
        /// </summary>
        public static DeliverySummaryFragment NewInstance(DeliverySummaryViewModel.DeliverySummaryInput input)
        {
            var fragment = new DeliverySummaryFragment();
            var bundle = new Bundle();
            bundle.PutAsSerializedJson(InputKey, input);
            fragment.Arguments = bundle;
            return fragment;
        }

        /// <summary>
        /// Acts only when hosted by a BookDeliveryActivity. Under any other activity, or with no
        /// activity attached, the cast yields null and the call is skipped.
        /// </summary>
        public void NavigateToDeliveries()
        {
            (Activity as BookDeliveryActivity)?.OnNavigateToDelivery();
        }

        /// <summary>
        /// Ends the whole hosting activity instead of popping just this fragment.
        /// </summary>
        public void NavigateToPurchases()
        {
            Activity.Finish();
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The input is read on every OnCreate and captured by the lambda, which asks
            // DependencyLocator for the summary view model when ViewModelProviders invokes it.
            var input = Arguments.GetFromSerializedJson<DeliverySummaryViewModel.DeliverySummaryInput>(InputKey);
            _viewModel = ViewModelProviders.Of(this).Get(() =>
            {
                return DependencyLocator.Current.CreateDeliverySummaryViewModel(input);
            }) as DeliverySummaryViewModel;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_deliveries_deliverysummary, container, false);
            _deliverySummaryHeaderTitle = view.FindViewById<TextView>(Resource.Id.deliverySummaryHeaderTitle);
            _deliverySummaryHeaderText = view.FindViewById<TextView>(Resource.Id.deliverySummaryHeaderText);
            _deliverySummaryVehicleLabel = view.FindViewById<TextView>(Resource.Id.deliverySummaryVehicleLabel);
            _deliverySummaryVehicleDescription = view.FindViewById<TextView>(Resource.Id.deliverySummaryVehicleDescription);
            _deliverySummaryLocationLabel = view.FindViewById<TextView>(Resource.Id.deliverySummaryLocationLabel);
            _deliverySummaryLocation = view.FindViewById<TextView>(Resource.Id.deliverySummaryLocation);
            _deliverySummaryAddressLabel = view.FindViewById<TextView>(Resource.Id.deliverySummaryAddressLabel);
            _deliverySummaryAddress = view.FindViewById<TextView>(Resource.Id.deliverySummaryAddress);
            _deliverySummaryPostcode = view.FindViewById<TextView>(Resource.Id.deliverySummaryPostcode);
            _deliverySummaryEndTitle = view.FindViewById<TextView>(Resource.Id.deliverySummaryEndTitle);
            _deliverySummaryEndMessage = view.FindViewById<TextView>(Resource.Id.deliverySummaryEndMessage);
            _deliverySummaryQuoteMessage = view.FindViewById<TextView>(Resource.Id.deliverySummaryQuoteMessage);
            _deliverySummaryEstimateMessage = view.FindViewById<TextView>(Resource.Id.deliverySummaryEstimateMessage);
            _deliveriesButton = view.FindViewById<Button>(Resource.Id.deliveriesButton);
            _backButton = view.FindViewById<Button>(Resource.Id.backButton);

            SetBindings();
            return view;
        }

        /// <summary>
        /// OnCreateView adds new handles each time the view is created. Without detaching here the
        /// lists would grow, and old button handlers would stay attached to views that no longer
        /// exist.
        /// </summary>
        public override void OnDestroyView()
        {
            base.OnDestroyView();
            _bindings.DetachAll();
            _eventToCommandInfo.DetachAll();
        }

        public override void OnStart()
        {
            base.OnStart();
            _viewModel.ViewWillAppear();
            // Registered after ViewWillAppear and cleared in OnStop, so the view model reaches
            // this fragment's navigation methods only while it is started.
            _viewModel.NavigationService = this;
        }

        public override void OnStop()
        {
            base.OnStop();
            _viewModel.NavigationService = null;
        }

        private void SetBindings()
        {
            // Sets the hosting activity's title, not a fragment title, so it replaces whatever the
            // activity showed before.
            Activity.Title = _viewModel.Title;
            _deliverySummaryHeaderTitle.Text = _viewModel.DeliverySummaryHeaderTitle;
            _deliverySummaryHeaderText.Text = _viewModel.DeliverySummaryHeaderText;

            _deliverySummaryVehicleLabel.Text = _viewModel.VehicleLabel;
            _deliverySummaryVehicleDescription.Text = _viewModel.VehicleDescription;
            _deliverySummaryLocationLabel.Text = _viewModel.LocationLabel;
            _deliverySummaryLocation.Text = _viewModel.Location;
            _deliverySummaryAddressLabel.Text = _viewModel.AddressLabel;
            _deliverySummaryAddress.Text = _viewModel.Address;
            _deliverySummaryPostcode.Text = _viewModel.Postcode;

            _deliverySummaryEndTitle.Text = _viewModel.EndTitle;
            _deliverySummaryEndMessage.Text = _viewModel.EndMessage;
            _deliverySummaryQuoteMessage.Text = _viewModel.EndQuoteMessage;
            _deliverySummaryEstimateMessage.Text = _viewModel.EndEstimationTimeMessage;
            // The FAQ link is applied to the estimate message after its text is assigned.
            _deliverySummaryEstimateMessage.AddBoldUnderlineLink(_viewModel.DeliveriesFaqLinkPlaceholder, _viewModel.DeliveriesFaqLink);

            _deliveriesButton.Text = _viewModel.DeliveriesButtonTitle;
            _backButton.Text = _viewModel.BackButtonTitle;
            // Both buttons go through SetDetachableCommand, and each returned handle is stored so
            // it can be detached when the view is destroyed.
            _eventToCommandInfo.Add(_deliveriesButton.SetDetachableCommand(_viewModel.ViewDeliveriesCommand));
            _eventToCommandInfo.Add(_backButton.SetDetachableCommand(_viewModel.BackCommand));
        }
    }
}
