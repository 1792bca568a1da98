/*
 * Turns one invoice result into display-ready values for a sundry invoice cell. The number,
 * amount, type, status, payment link, vehicle registrations, fee lines and due date are all
 * computed once in the constructor. A tap on the details command is forwarded to a listener that
 * is held only weakly, so the cell never keeps its owner alive.
 */
using System;
using System.Globalization;
using System.Linq;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using CommunityToolkit.Mvvm.Input;
using PurchaseCellViewModel = RenleMex.BuyerApp.Core.ViewModels.RalteMex.PurchaseCellViewModel;

namespace RenleMex.BuyerApp.Core.ViewModels.Sundry
{
    public partial class SundryInvoiceCellViewModel
    {
        public SmartObservableCollection<string> RegistrationItems { get; } = new SmartObservableCollection<string>();
        
        public SmartObservableCollection<string> FeesDescription { get; } = new SmartObservableCollection<string>();

        /// <summary>
        /// Held weakly so that a long-lived list of cells does not pin the object listening to
        /// them. See Listener for what happens once that object is collected.
        /// </summary>
        private readonly WeakReference<ISundryCellViewModelListener> _listenerReference;
        
        public SundryInvoiceCellViewModel(InvoiceResultItem invoiceVehicle, ISundryCellViewModelListener listener)
        {
            _listenerReference = new WeakReference<ISundryCellViewModelListener>(listener);
            InvoiceId = invoiceVehicle.Id;
            // The invoice number gets a hash prefix, so 1042 becomes "#1042".
            InvoiceNumber = "#" + invoiceVehicle.Number;
            InvoiceAmount = MoneyAmountFormatter.FormatMoneyAmountWithDecimals((decimal)invoiceVehicle.Total);
            InvoiceTypeViewModel = InvoiceTypeExtensions.GetInvoiceTypeViewModel(invoiceVehicle.InvoiceType);
            InvoiceStatusText = InvoiceTypeExtensions.GetSundryInvoiceFormattedName(invoiceVehicle.InvoiceType);
            PaymentLink = invoiceVehicle.PaymentLink;
            // Produces one registration per vehicle, taken from each Vrm in the order the invoice
            // lists the vehicles.
            var registrationItems = invoiceVehicle.Vehicles.Select(vehicle => vehicle.Vrm);

            RegistrationItems.Reset(registrationItems);

            FeesDescription.Reset(invoiceVehicle.FeesDescription);

            DueDate = invoiceVehicle.PayByDate;
            // Formatted with the invariant culture as day, month and four-digit year joined by
            // hyphens, so the device culture cannot change the order or the separators. DueDate
            // keeps the raw value alongside this text.
            InvoiceDueDate = string.Format(AppResources.InvoiceDueDatePattern, invoiceVehicle.PayByDate.ToString("dd-MM-yyyy", CultureInfo.InvariantCulture));
        }

        public string InvoiceId { get; }

        public string InvoiceNumber { get; }
        
        public string InvoiceAmount { get; }
       
        public PurchaseCellViewModel.InvoiceTypeViewModel InvoiceTypeViewModel { get; }
        
        public string InvoiceStatusText { get; }
        
        public string PaymentLink { get; }
        
        public string InvoiceTypeText => AppResources.InvoiceTypeSundry;
        
        public string InvoiceDueDate { get; }
        
        public DateTime DueDate { get; private set; }
        
        /// <summary>
        /// Yields null once the listener has been garbage collected, because TryGetTarget leaves
        /// the out value null when it fails.
        /// </summary>
        private ISundryCellViewModelListener Listener
        {
            get
            {
                _listenerReference.TryGetTarget(out var listener);
                return listener;
            }
        }


        /// <summary>
        /// The toolkit generates a SeeDetailsTappedCommand property from this method, dropping the
        /// "On" prefix, which is why the class is partial. If the listener has been collected, the
        /// tap does nothing.
        /// </summary>
        [RelayCommand]
        private void OnSeeDetailsTapped()
        {
            Listener?.OnSeeDetailsTapped(this);
        }

        public interface ISundryCellViewModelListener
        {
            void OnSeeDetailsTapped(SundryInvoiceCellViewModel model);
        }
    }
}
