/*
 * Shows the confirmation screen after a delivery is booked, built from a DeliverySummaryInput. The
 * constructor copies the vehicle, location, address and postcode for display and keeps the input
 * for analytics. ViewWillAppear sends two events: a "delivery:summary" state followed by a
 * "successful-delivery-booking" action, both carrying registration, vehicle type, cost and days
 * since sale. The two commands navigate to deliveries or purchases through NavigationService,
 * which does nothing while unset.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Configuration;
using RenleMex.BuyerApp.Core.Resx;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.Deliveries
{
    public class DeliverySummaryViewModel : ViewModelBase
    {
        /// <summary>
        /// A null input throws when VehicleDescription is read. The input object itself is
        /// retained, so later changes to it affect analytics but not the display fields copied
        /// here.
        /// </summary>
        public DeliverySummaryViewModel(DeliverySummaryInput input, IAnalyticsLogger analyticsLogger)
        {
            _analyticsLogger = analyticsLogger;
            _input = input;

            VehicleDescription = input.VehicleDescription;
            Location = input.LocationName;
            Address = input.Address;
            Postcode = input.Postcode;

            ViewDeliveriesCommand = new RelayCommand(OnDeliveriesTapped);
            BackCommand = new RelayCommand(OnBackTapped);
        }

        public INavigationService NavigationService { get; set; }

        public string Title => AppResources.BookDeliveryTitle;

        public string DeliverySummaryHeaderTitle => AppResources.DeliverySummaryHeaderTitle;
        public string DeliverySummaryHeaderText => AppResources.DeliverySummaryHeaderText;

        public string VehicleLabel => AppResources.DeliveryVehicleLabel;

        public string VehicleDescription { get; }

        public string LocationLabel => AppResources.DeliveryLocationLabel;

        public string Location { get; }

        public string AddressLabel => AppResources.DeliveryAddressLabel;

        public string Address { get; }

        public string Postcode { get; }

        public string EndTitle => AppResources.DeliverySummaryEndTitle;

        public string EndMessage => AppResources.DeliverySummaryEndMessage;

        public string EndQuoteMessage => AppResources.DeliverySummaryQuoteMessage;

        public string EndEstimationTimeMessage => AppResources.DeliverySummaryEstimationMessage;

        public string DeliveriesFaqLinkPlaceholder => AppResources.DeliveriesHeaderLinkPlaceholder;

        public string DeliveriesFaqLink => AppConfiguration.Current.DeliveriesFaqLink;

        public string DeliveriesButtonTitle => AppResources.ViewDeliveriesButtonTitle;

        public string BackButtonTitle => AppResources.DeliverySummaryBackButtonTitle;

        public RelayCommand ViewDeliveriesCommand { get; }

        public RelayCommand BackCommand { get; }

        /// <summary>
        /// Both events fire on every appearance, state first, so the booking-success action is
        /// logged again if the view reappears.
        /// </summary>
        public void ViewWillAppear()
        {
            LogDeliveryDetailsViewWillAppear();
            LogSuccessfulDeliveryBookingAction();
        }

        /// <summary>
        /// Both commands are no-ops while NavigationService is null.
        /// </summary>
        private void OnDeliveriesTapped() => NavigationService?.NavigateToDeliveries();

        private void OnBackTapped() => NavigationService?.NavigateToPurchases();

        #region Analytics

        private const string DeliverySummaryScreenName = "delivery:summary";

        private const string SuccessfulBookingActionName = "successful-delivery-booking";

        private const string RegistrationNumber = "vrm";
        private const string VehicleType = "vehicle-type";
        private const string DeliveryCost = "delivery-cost";
        private const string PurchaseDeliveryDateDiff = "date-diff";
        private const string CurrentDate = "todays-date";
        private const string TransportMethod = "transport-method";
        private const string OutstandingBalance = "outstanding-balance";
        /// <summary>
        /// Set once in the constructor. _input is read again on every ViewWillAppear.
        /// </summary>
        private IAnalyticsLogger _analyticsLogger;
        private DeliverySummaryInput _input;

        private void LogDeliveryDetailsViewWillAppear()
        {
            // Elapsed time is truncated toward zero, so a sale 3 days and 20 hours ago gives
            // TotalDays 3.83, which becomes 3. A SaleDate in the future gives zero or a negative
            // number.
            var purchaseDeliveryDateDiff = (int) (DateTime.Now - _input.SaleDate).TotalDays;
            // The unit of measure is stripped from DeliveryCost so analytics receives only the
            // amount. A null DeliveryCost throws here.
            var parameters = new Dictionary<string, string>
            {
                [RegistrationNumber] = _input.RegistrationNumber,
                [VehicleType] = _input.VehicleType,
                [DeliveryCost] = _input.DeliveryCost.Replace(AppResources.PriceRangeUnitOfMeasure, string.Empty),
                [PurchaseDeliveryDateDiff] = purchaseDeliveryDateDiff.ToString(CultureInfo.InvariantCulture),
            };
            
            _analyticsLogger.LogState(DeliverySummaryScreenName, parameters);
        }

        private void LogSuccessfulDeliveryBookingAction()
        {
            // Recomputed independently rather than shared with the state event, using the same
            // truncation.
            var purchaseDeliveryDateDiff = (int)(DateTime.Now - _input.SaleDate).TotalDays;
            // TransportMethod is always "Delivery". CurrentDate uses the invariant culture so its
            // text format does not vary with the device locale.
            var parameters = new Dictionary<string, string>
            {
                [RegistrationNumber] = _input.RegistrationNumber,
                [VehicleType] = _input.VehicleType,
                [TransportMethod] = "Delivery",
                [OutstandingBalance] = _input.OutstandingBalance,
                [DeliveryCost] = _input.DeliveryCost.Replace(AppResources.PriceRangeUnitOfMeasure, string.Empty),
                [PurchaseDeliveryDateDiff] = purchaseDeliveryDateDiff.ToString(CultureInfo.InvariantCulture),
                [CurrentDate] = DateTime.Now.ToString(CultureInfo.InvariantCulture)
            };
            
            _analyticsLogger.LogAction(SuccessfulBookingActionName, parameters);
        }

        #endregion
        
        public interface INavigationService
        {
            void NavigateToDeliveries();

            void NavigateToPurchases();
        }

        /// <summary>
        /// Plain mutable carrier filled by the caller before constructing the view model. Display
        /// fields are copied once; the analytics fields are read on each appearance.
        /// </summary>
        public class DeliverySummaryInput
        {
            public string BookingReference { get; set; }

            public string VehicleDescription { get; set; }

            public string LocationName { get; set; }

            public string Address { get; set; }

            public string Postcode { get; set; }

            public string RegistrationNumber { get; set; }

            public string VehicleType { get; set; }

            public string DeliveryCost { get; set; }

            /// <summary>
            /// Subtracted from DateTime.Now to get whole days since sale. DateTime subtraction
            /// ignores Kind, so the value is compared as if in local time.
            /// </summary>
            public DateTime SaleDate { get; set; }

            public string OutstandingBalance { get; set; }
        }   
    }
}
