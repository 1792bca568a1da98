/*
 * Turns one PurchaseItem into the strings and flags for a purchases list cell. The constructor
 * computes most of the text once. The invoice-related properties read PurchaseItem on every
 * access, so they reflect the current item. The view-invoice command passes the tap to a listener
 * held only by a weak reference, so the cell does not keep the listener alive; once the listener
 * is collected, taps do nothing.
 */
using System;
using System.Globalization;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Resx;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.RalteMex
{
    public class PurchaseCellViewModel
    {
        /// <summary>
        /// Formatted with the invariant culture, so the month abbreviation is in English whatever
        /// the device locale: two-digit day, short month name, four-digit year.
        /// </summary>
        const string DateFormat = "dd MMM yyyy";

        public enum InvoiceTypeViewModel
        {
            NoInvoice,
            Unpaid,
            Paid,
            Processing,
            Failed,
            Unknown,
            Local,
            Vat,
            Export,
            Scrap,
            Margin,
            Provisional,
            Complete,
            Purchase
        }

        public interface IPurchaseCellListener
        {
            void OnViewInvoiceTapped(PurchaseCellViewModel purchaseCellViewModel);
        }

        private WeakReference<IPurchaseCellListener> _listenerReference;

        public PurchaseCellViewModel(PurchaseItem purchaseItem, IPurchaseCellListener listener)
        {
            PurchaseItem = purchaseItem;

            // FormattedDate reads PurchaseItem, so PurchaseItem must be assigned on the line above
            // before this runs.
            SaleInformation = FormattedDate + ", " + PurchaseItem.Location;
            Description = PurchaseItem.PrimaryVehicleDescription;
            MasterImageUrl = PurchaseItem.MasterImageUrl;
            RegistrationNumber = PurchaseItem.Vrm;
            // "n0" uses the current culture, with group separators and no decimals; for example,
            // 12345.6 becomes "12,346" in an English locale, placed after the unit text.
            PurchasePrice = AppResources.PriceRangeUnitOfMeasure + string.Format("{0:n0}", PurchaseItem.BidAmount);
            SaleChannel = PurchaseItem.SaleChannel.GetFormattedName();
            SaleTypeName = PurchaseItem.SaleType;

            ViewInvoiceCommand = new RelayCommand(ViewInvoiceTapped);

            // A weak reference, so the cell does not extend the listener's lifetime.
            _listenerReference = new WeakReference<IPurchaseCellListener>(listener);
        }

        public string SaleInformation { get; }
        public string Description { get; }
        public string MasterImageUrl { get; }
        public string RegistrationNumber { get; }
        public string PurchasePrice { get; }
        public string SaleChannel { get; }
        public string SaleTypeName { get; }
        public RelayCommand ViewInvoiceCommand { get; }

        /// <summary>
        /// These are evaluated on each read, so replacing PurchaseItem through the internal setter
        /// changes them, but not the strings the constructor already set.
        /// </summary>
        public InvoiceTypeViewModel InvoiceTypeVM => PurchaseItem.InvoiceType.GetInvoiceTypeViewModel();
        public string InvoiceTypeText => PurchaseItem.InvoiceType.GetFormattedName();
        public bool ShouldDisplayInvoiceType => PurchaseItem.InvoiceType != InvoiceType.NoInvoice;
        public bool ShouldDisplayViewInvoiceButton => PurchaseItem.Invoice != null;
        /// <summary>
        /// Shows the pay title only when CanPayInvoice holds; otherwise it shows the view title.
        /// </summary>
        public string ViewInvoiceButtonText => CanPayInvoice ? AppResources.PayInvoiceButtonTitle : AppResources.ViewInvoice;

        internal PurchaseItem PurchaseItem { get; set; }

        bool HasPaymentLink => !string.IsNullOrEmpty(PurchaseItem.Invoice.OpenBankingPaymentLink);
        string FormattedDate => PurchaseItem.SaleDate.ToString(DateFormat, CultureInfo.InvariantCulture);
        /// <summary>
        /// Because &amp;&amp; short-circuits, HasPaymentLink, which dereferences Invoice, is
        /// evaluated only after Invoice is known to be non-null.
        /// </summary>
        bool CanPayInvoice => PurchaseItem.Invoice != null && PurchaseItem.InvoiceType.AllowsPayment() && HasPaymentLink;

        private IPurchaseCellListener Listener
        {
            get
            {
                // If the listener has been collected, TryGetTarget returns false and leaves
                // listener null, so the tap is ignored.
                _listenerReference.TryGetTarget(out var listener);
                return listener;
            }
        }

        private void ViewInvoiceTapped()
        {
            Listener?.OnViewInvoiceTapped(this);
        }
    }
}
