/*
 * Turns one DeliveryVehicle into the display values for a cell in the deliveries list.
 * Registration, description, location, price and image link are captured once in the constructor.
 * Invoice type, status, footer text and button flags are recomputed from NewDeliveryVehicle on
 * every read. The footer button command passes the tap to a listener that is held only through a
 * weak reference, so the cell does not keep that listener alive; once the listener has been
 * collected, taps do nothing. No property-change notifications are raised, so bindings see new
 * values only when they read again.
 */
using System;
using System.Globalization;
using System.Linq;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.Deliveries
{
    public class DeliveryVehicleCellViewModel : ViewModelBase
    {
        /// <summary>
        /// Day, month, then four-digit year, separated by slashes. It is always used with the
        /// invariant culture, so footer dates look the same whatever the device locale is.
        /// </summary>
        private const string DateFormat = "dd/MM/yyyy";

        /// <summary>
        /// A weak reference, so that cells kept in a list do not hold their owning screen in
        /// memory.
        /// </summary>
        private WeakReference<IDeliveryCellListener> _listenerReference;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeliveryVehicleCellViewModel"/> class.
        /// </summary>
        /// <param name="deliveryVehicle">Delivery vehicle.</param>
        public DeliveryVehicleCellViewModel(DeliveryVehicle deliveryVehicle, IDeliveryCellListener listener)
        {
            NewDeliveryVehicle = deliveryVehicle;
            RegistrationNumber = NewDeliveryVehicle.Vrm;
            Description = NewDeliveryVehicle.PrimaryDescription;
            Location = NewDeliveryVehicle.LocationName;
            // "n0" adds group separators from the current culture and rounds to whole units, so a
            // NetAmount of 12345.6 becomes "12,346" after the unit prefix. If Invoice is null, the
            // argument is null and only the unit is shown.
            VehiclePrice = AppResources.PriceRangeUnitOfMeasure + string.Format("{0:n0}", NewDeliveryVehicle.Invoice?.NetAmount);
            // Uses the first image flagged as master. A null image list or a list with no master
            // image gives an empty string rather than null.
            ImageLink = NewDeliveryVehicle.Images?.FirstOrDefault(image => image.IsMasterImage)?.ImageUri ?? string.Empty;
            DeliveryCellActionButtonCommand = new RelayCommand(DeliveryCellActionButtonTapped);
            _listenerReference = new WeakReference<IDeliveryCellListener>(listener);
        }

        /// <summary>
        /// The app-side set of delivery states. DeliveryStatusVM fills it by mapping the API status
        /// through GetDeliveryStatusViewModel.
        /// </summary>
        public enum DeliveryStatusViewModel
        {
            GeneratingInvoice,
            AwaitingPayment,
            AwaitingScheduling,
            AwaitingConfirmation,
            PaymentRequired,
            DeliveryConfirmed,
            OutForDelivery,
            Delayed,
            Delivered,
            Cancelled,
            Unknown,
            Unallocated,
            Available,
            Failed,
            Booked,
            Issue,
            UkBuyerCollection,
            UkGoRoute,
            TakenAway,
            InTransit,
            Loaded
        }

        /// <summary>
        /// Requires Invoice to be non-null, because it is dereferenced here directly. The same
        /// applies to InvoiceTypeVM and ShouldDisplayInvoiceType.
        /// </summary>
        public string InvoiceTypeText => NewDeliveryVehicle.Invoice.InvoiceType.GetFormattedName();
        public string Description { get; }
        public string RegistrationNumber { get; }
        public string Location { get; }
        public string FooterText => PickFooterText();
        public PurchaseCellViewModel.InvoiceTypeViewModel InvoiceTypeVM => NewDeliveryVehicle.Invoice.InvoiceType.GetInvoiceTypeViewModel();
        public DeliveryStatusViewModel DeliveryStatusVM => NewDeliveryVehicle.Delivery.DeliveryStatus.GetDeliveryStatusViewModel();
        public string VehiclePrice { get; }
        /// <summary>
        /// Hides the invoice type both for Unknown and for the enum's zero value, since either one
        /// may mean the type was never set.
        /// </summary>
        public bool ShouldDisplayInvoiceType => NewDeliveryVehicle.Invoice.InvoiceType != InvoiceType.Unknown && NewDeliveryVehicle.Invoice.InvoiceType != default;
        /// <summary>
        /// Shown for Delivered and for the two payable statuses. FooterButtonTitle then shows "pay"
        /// for payable statuses and "view purchases" for Delivered.
        /// </summary>
        public bool ShouldDisplayFooterButton => NewDeliveryVehicle.Delivery.DeliveryStatus == VehicleDeliveryStatus.Delivered || CanPayInvoice;
        public string FooterButtonTitle => CanPayInvoice ? AppResources.PayInvoiceButtonTitle : AppResources.ViewPurchasesButtonTitle;
        public string ImageLink { get; }
        public RelayCommand DeliveryCellActionButtonCommand { get; }

        /// <summary> 
        /// Describes the delivery status of the vehicle.
        ///</summary>
        public string BoldedFooterText => NewDeliveryVehicle.Delivery.DeliveryStatus switch
            {
                VehicleDeliveryStatus.GeneratingInvoice => AppResources.DeliveriesGeneratingInvoiceText,
                VehicleDeliveryStatus.AwaitingPayment => AppResources.AwaitingPaymentDeliveryStatusText,
                VehicleDeliveryStatus.AwaitingConfirmation => AppResources.AwaitingConfirmationDeliveryStatusText,
                VehicleDeliveryStatus.PaymentRequired => AppResources.PaymentRequiredDeliveryStatusText,
                VehicleDeliveryStatus.AwaitingScheduling => AppResources.AwaitingSchedulingDeliveryStatusText,
                VehicleDeliveryStatus.DeliveryConfirmed => AppResources.DeliveriesScheduledTitle,
                VehicleDeliveryStatus.OutForDelivery => AppResources.DeliveriesOutForDeliveryText,
                VehicleDeliveryStatus.Delayed => AppResources.DeliveriesDelayedText,
                VehicleDeliveryStatus.Delivered => AppResources.DeliveriesDeliveredTitle,
                VehicleDeliveryStatus.Cancelled => AppResources.DeliveriesCancelledTitle,
                _ => string.Empty
            };

        /// <summary>
        /// Every computed property reads this on each access, but the values captured in the
        /// constructor do not change if it is replaced.
        /// </summary>
        internal DeliveryVehicle NewDeliveryVehicle { get; set; }
        /// <summary>
        /// True only for AwaitingPayment and PaymentRequired. It decides both whether the footer
        /// button is visible and which title it gets.
        /// </summary>
        private bool CanPayInvoice => (NewDeliveryVehicle.Delivery.DeliveryStatus == VehicleDeliveryStatus.AwaitingPayment ||
                                  NewDeliveryVehicle.Delivery.DeliveryStatus == VehicleDeliveryStatus.PaymentRequired);

        /// <summary>
        /// Returns null once the listener has been garbage collected, because TryGetTarget then
        /// leaves the out value as null.
        /// </summary>
        private IDeliveryCellListener Listener
        {
            get
            {
                _listenerReference.TryGetTarget(out var listener);
                return listener;
            }
        }

        /// <summary>
        /// Four statuses get a formatted message with a date: DeliveryConfirmed and OutForDelivery
        /// use ArrivalDate (OutForDelivery also adds the destination postcode), while Delivered and
        /// Cancelled use StatusDate. The other listed statuses reuse their plain status text. Any
        /// status not listed gives an empty string.
        /// </summary>
        private string PickFooterText() =>
            NewDeliveryVehicle.Delivery.DeliveryStatus switch
            {
                VehicleDeliveryStatus.GeneratingInvoice => AppResources.DeliveriesGeneratingInvoiceText,
                VehicleDeliveryStatus.AwaitingPayment => AppResources.AwaitingPaymentDeliveryStatusText,
                VehicleDeliveryStatus.AwaitingConfirmation => AppResources.AwaitingConfirmationDeliveryStatusText,
                VehicleDeliveryStatus.PaymentRequired => AppResources.PaymentRequiredDeliveryStatusText,
                VehicleDeliveryStatus.AwaitingScheduling => AppResources.AwaitingSchedulingDeliveryStatusText,
                VehicleDeliveryStatus.DeliveryConfirmed => string.Format(AppResources.DeliveryConfirmedFooterMessageFormat, AppResources.DeliveriesScheduledTitle, NewDeliveryVehicle.Delivery.ArrivalDate.ToString(DateFormat, CultureInfo.InvariantCulture)),
                VehicleDeliveryStatus.OutForDelivery => string.Format(AppResources.OutForDeliveryFooterMessageFormat, AppResources.DeliveriesOutForDeliveryText, NewDeliveryVehicle.Delivery.DestinationPostcode, NewDeliveryVehicle.Delivery.ArrivalDate.ToString(DateFormat, CultureInfo.InvariantCulture)),
                VehicleDeliveryStatus.Delayed => AppResources.DeliveriesDelayedText,
                VehicleDeliveryStatus.Delivered => string.Format(AppResources.DeliveredFooterMessageFormat, AppResources.DeliveriesDeliveredTitle, NewDeliveryVehicle.Delivery.StatusDate.ToString(DateFormat, CultureInfo.InvariantCulture)),
                VehicleDeliveryStatus.Cancelled => string.Format(AppResources.CancelledFooterMessageFormat, AppResources.DeliveriesCancelledTitle, NewDeliveryVehicle.Delivery.StatusDate.ToString(DateFormat, CultureInfo.InvariantCulture)),
                _ => string.Empty
            };

        private void DeliveryCellActionButtonTapped()
        {
            // The null-conditional call drops the tap silently if the listener is gone.
            Listener?.OnDeliveryCellActionButtonTapped(this);
        }

        /// <summary>
        /// The listener receives the tapped cell itself, so one listener can handle every cell and
        /// tell them apart.
        /// </summary>
        public interface IDeliveryCellListener
        {
            void OnDeliveryCellActionButtonTapped(DeliveryVehicleCellViewModel deliveryVehicleCellVm);
        }
    }
}
