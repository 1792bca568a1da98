/*
 * Presents one vehicle delivery as a list cell. Registration, description, location, price and
 * image link are fixed when the cell is built. Invoice-type text, footer texts, status view model
 * and button visibility are recomputed from NewDeliveryVehicle on every read, so replacing that
 * property changes them but not the fixed values. The delivery status drives the footer texts and
 * the footer button, and a tap on the button goes to a listener that the cell holds only weakly.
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
    public class NewDeliveryVehicleCellViewModel : ViewModelBase
    {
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
            Unknown
        }

        /// <summary>
        /// The cell passes itself so the listener can tell which delivery was tapped.
        /// </summary>
        public interface IDeliveryCellListener
        {
            void OnDeliveryCellActionButtonTapped(NewDeliveryVehicleCellViewModel cellViewModel);
        }

        /// <summary>
        /// Gives a two-digit day and month and a four-digit year, and the invariant culture keeps
        /// slashes as separators whatever the device culture.
        /// </summary>
        private const string DateFormat = "dd/MM/yyyy";
        /// <summary>
        /// The reference is weak, so the cell does not keep its listener alive; once the listener
        /// is collected, taps are silently dropped.
        /// </summary>
        private WeakReference<IDeliveryCellListener> _listenerReference;

        public string InvoiceTypeText => NewDeliveryVehicle.Invoice.InvoiceType.GetFormattedName();
        public string Description { get; }
        public string RegistrationNumber { get; }
        public string Location { get; }
        public string FooterText => PickFooterText();
        public PurchaseCellViewModel.InvoiceTypeViewModel InvoiceTypeVM => NewDeliveryVehicle.Invoice.InvoiceType.GetInvoiceTypeViewModel();
        public DeliveryVehicleCellViewModel.DeliveryStatusViewModel DeliveryStatusVM => NewDeliveryVehicle.Delivery.DeliveryStatus.GetDeliveryStatusViewModel();
        public string VehiclePrice { get; }

        /// <summary>
        /// The invoice type stays hidden while waiting for an invoice and for delivery-charge
        /// invoices.
        /// </summary>
        public bool ShouldDisplayInvoiceType => (NewDeliveryVehicle.Invoice.InvoiceType != InvoiceType.WaitingForInvoice) &&
                                                (NewDeliveryVehicle.Invoice.InvoiceType != InvoiceType.DeliveryCharges);
        /// <summary>
        /// The button appears for delivered vehicles and for the two payable statuses,
        /// AwaitingPayment and PaymentRequired.
        /// </summary>
        public bool ShouldDisplayFooterButton => ((NewDeliveryVehicle.Delivery.DeliveryStatus == VehicleDeliveryStatus.Delivered) || CanPayInvoice);

        /// <summary>
        /// Payable statuses get the pay-invoice title; among the statuses that show the button,
        /// only Delivered reaches the view-purchases title.
        /// </summary>
        public string FooterButtonTitle
        {
            get
            {
                return CanPayInvoice
                    ? AppResources.PayInvoiceButtonTitle
                    : AppResources.ViewPurchasesButtonTitle;
            }
        }
        public string ImageLink { get; }

        public RelayCommand DeliveryCellActionButtonCommand { get; }

        internal DeliveryVehicle NewDeliveryVehicle { get; set; }

        public NewDeliveryVehicleCellViewModel(DeliveryVehicle newDeliveryVehicle,
            IDeliveryCellListener deliveryCellListener)
        {
            NewDeliveryVehicle = newDeliveryVehicle;
            RegistrationNumber = NewDeliveryVehicle.Vrm;
            Description = NewDeliveryVehicle.PrimaryDescription;
            Location = NewDeliveryVehicle.LocationName;
            // The n0 format groups thousands and drops decimals in the current culture, so 12345.6
            // becomes 12,346 under an English culture. When Invoice is null, the interpolation
            // yields an empty string and only the unit text remains.
            VehiclePrice = AppResources.PriceRangeUnitOfMeasure + $"{NewDeliveryVehicle.Invoice?.NetAmount:n0}";
            // Takes the first image flagged as master; a missing image list, no master image or a
            // null URI each give an empty string.
            ImageLink = NewDeliveryVehicle.Images?.FirstOrDefault(image => image.IsMasterImage)?.ImageUri ?? string.Empty;

            DeliveryCellActionButtonCommand = new RelayCommand(DeliveryCellActionButtonTapped);

            _listenerReference = new WeakReference<IDeliveryCellListener>(deliveryCellListener);
        }

        /// <summary>
        /// ShouldDisplayFooterButton and FooterButtonTitle share this, so the button's visibility
        /// always agrees with its pay-invoice title.
        /// </summary>
        private bool CanPayInvoice => NewDeliveryVehicle.Delivery.DeliveryStatus == VehicleDeliveryStatus.AwaitingPayment
                                      || NewDeliveryVehicle.Delivery.DeliveryStatus == VehicleDeliveryStatus.PaymentRequired;

        /// <summary>
        /// Returns only the short status label. For statuses with a formatted message, this equals
        /// the title argument that PickFooterText puts into that message; for the others it equals
        /// the whole footer text. Unlisted statuses give an empty string.
        /// </summary>
        public string BoldedFooterText
        {
            get
            {
                switch (NewDeliveryVehicle.Delivery.DeliveryStatus)
                {
                    case VehicleDeliveryStatus.GeneratingInvoice:
                        return AppResources.DeliveriesGeneratingInvoiceText;
                    case VehicleDeliveryStatus.AwaitingPayment:
                        return AppResources.AwaitingPaymentDeliveryStatusText;
                    case VehicleDeliveryStatus.AwaitingConfirmation:
                        return AppResources.AwaitingConfirmationDeliveryStatusText;
                    case VehicleDeliveryStatus.PaymentRequired:
                        return AppResources.PaymentRequiredDeliveryStatusText;
                    case VehicleDeliveryStatus.AwaitingScheduling:
                        return AppResources.AwaitingSchedulingDeliveryStatusText;
                    case VehicleDeliveryStatus.DeliveryConfirmed:
                        return AppResources.DeliveriesScheduledTitle;
                    case VehicleDeliveryStatus.OutForDelivery:
                        return AppResources.DeliveriesOutForDeliveryText;
                    case VehicleDeliveryStatus.Delayed:
                        return AppResources.DeliveriesDelayedText;
                    case VehicleDeliveryStatus.Delivered:
                        return AppResources.DeliveriesDeliveredTitle;
                    case VehicleDeliveryStatus.Cancelled:
                        return AppResources.DeliveriesCancelledTitle;
                    default:
                        return string.Empty;
                }
            }
        }

        private IDeliveryCellListener Listener
        {
            get
            {
                // TryGetTarget leaves listener null once the target has been collected, and the
                // property then returns that null.
                _listenerReference.TryGetTarget(out var listener);
                return listener;
            }
        }

        /// <summary>
        /// Formatted messages combine the status title with a date. DeliveryConfirmed and
        /// OutForDelivery use ArrivalDate, Delivered and Cancelled use StatusDate, and
        /// OutForDelivery also passes the destination postcode as the second argument. Where each
        /// value lands depends on the resource format string.
        /// </summary>
        private string PickFooterText()
        {
            switch (NewDeliveryVehicle.Delivery.DeliveryStatus)
            {
                case VehicleDeliveryStatus.GeneratingInvoice:
                    return AppResources.DeliveriesGeneratingInvoiceText;
                case VehicleDeliveryStatus.AwaitingPayment:
                    return AppResources.AwaitingPaymentDeliveryStatusText;
                case VehicleDeliveryStatus.AwaitingConfirmation:
                    return AppResources.AwaitingConfirmationDeliveryStatusText;
                case VehicleDeliveryStatus.PaymentRequired:
                    return AppResources.PaymentRequiredDeliveryStatusText;
                case VehicleDeliveryStatus.AwaitingScheduling:
                    return AppResources.AwaitingSchedulingDeliveryStatusText;
                case VehicleDeliveryStatus.DeliveryConfirmed:
                    return string.Format(AppResources.DeliveryConfirmedFooterMessageFormat,
                                         AppResources.DeliveriesScheduledTitle,
                                         NewDeliveryVehicle.Delivery.ArrivalDate.ToString(DateFormat, CultureInfo.InvariantCulture));
                case VehicleDeliveryStatus.OutForDelivery:
                    return string.Format(AppResources.OutForDeliveryFooterMessageFormat,
                                         AppResources.DeliveriesOutForDeliveryText,
                                         NewDeliveryVehicle.Delivery.DestinationPostcode,
                                         NewDeliveryVehicle.Delivery.ArrivalDate.ToString(DateFormat, CultureInfo.InvariantCulture));
                case VehicleDeliveryStatus.Delayed:
                    return AppResources.DeliveriesDelayedText;
                case VehicleDeliveryStatus.Delivered:
                    return string.Format(AppResources.DeliveredFooterMessageFormat,
                                         AppResources.DeliveriesDeliveredTitle,
                                         NewDeliveryVehicle.Delivery.StatusDate.ToString(DateFormat, CultureInfo.InvariantCulture));
                case VehicleDeliveryStatus.Cancelled:
                    return string.Format(AppResources.CancelledFooterMessageFormat,
                                         AppResources.DeliveriesCancelledTitle,
                                         NewDeliveryVehicle.Delivery.StatusDate.ToString(DateFormat, CultureInfo.InvariantCulture));
                default:
                    return string.Empty;
            }
        }

        private void DeliveryCellActionButtonTapped()
        {
            // The null-conditional call covers a listener that has been collected.
            Listener?.OnDeliveryCellActionButtonTapped(this);
        }
    }
}
