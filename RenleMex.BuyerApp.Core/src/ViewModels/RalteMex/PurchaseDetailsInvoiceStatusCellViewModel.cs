/*
 * Drives the invoice status cell. Titles and extra text come from the raw InvoiceType, while the
 * visibility flags come from its mapped InvoiceTypeViewModel. Both are read from the input on
 * every access. For NoInvoice and Unpaid, the constructor also fills a three-step progress tracker
 * once. The invoice button's command calls the delegate supplied by the caller.
 */
using System;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Views.Navigation;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.RalteMex
{
    public class PurchaseDetailsInvoiceStatusCellViewModel : ViewModelBase, IPurchaseDetailsCellViewModel
    {
        /// <summary>
        /// Never null; it gets steps only in the NoInvoice and Unpaid cases and is otherwise left
        /// as constructed.
        /// </summary>
        public MultiStepProcessViewModel MultiStepProcessViewModel { get; set; } = new MultiStepProcessViewModel();

        PurchaseDetailsViewInput _input;
        Action _viewInvoiceTappedDelegate;

        public PurchaseDetailsInvoiceStatusCellViewModel(PurchaseDetailsViewInput input, Action viewInvoiceTapped)
        {
            _input = input;
            _viewInvoiceTappedDelegate = viewInvoiceTapped;
            // The lambda calls the stored delegate at the moment the command runs.
            ViewInvoiceCommand = new RelayCommand(() => _viewInvoiceTappedDelegate());

            // Only these two pre-payment states get the tracker; SetInvoiceSteps relies on this to
            // pick a non-zero index.
            if (InvoiceTypeVM == PurchaseCellViewModel.InvoiceTypeViewModel.NoInvoice ||
                InvoiceTypeVM == PurchaseCellViewModel.InvoiceTypeViewModel.Unpaid)
            {
                SetInvoiceSteps();
            }
        }

        #region TEXTS
        
        public string LimitedAccessTitle => AppResources.LimitedAccessBannerTitle;
        public string LimitedAccessMessage => AppResources.LimitedAccessBannerMessage;

        #endregion

        public PurchaseCellViewModel.InvoiceTypeViewModel InvoiceTypeVM
        {
            get => _input.InvoiceType.GetInvoiceTypeViewModel();
        }

        public string InvoiceStatusTitle
        {
            get
            {
                // Switches on the raw InvoiceType rather than the mapped value, so the finance
                // variants get their own titles; Unpaid and any unlisted type return an empty
                // string.
                switch (_input.InvoiceType)
                {
                    case InvoiceType.Paid:
                        return AppResources.InvoicePaidTitle;
                    case InvoiceType.PartnerFinance:
                        return AppResources.PartnerFinanceInvoiceText;
                    case InvoiceType.FinanceProcessing:
                        return AppResources.FinanceProcessingInvoiceText;
                    case InvoiceType.FinanceFailed:
                        return AppResources.FinanceFailedInvoiceText;
                    case InvoiceType.Processing:
                        return AppResources.PaymentProcessingTitleText;
                    case InvoiceType.Failed:
                        return AppResources.PaymentFailedTitleText;
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Same pay-or-view rule as the purchases list cell, applied to this cell's input.
        /// </summary>
        public string InvoiceStatusButtonTitle => CanPayInvoice ? AppResources.PayInvoiceButtonTitle : AppResources.ViewInvoice;

        public string InvoiceStatusAdditionalText
        {
            get
            {
                switch (_input.InvoiceType)
                {
                    case InvoiceType.Processing:
                        return AppResources.PaymentProcessingText;
                    case InvoiceType.Failed:
                        return AppResources.PaymentFailedText; ;
                    case InvoiceType.FinanceProcessing:
                        return AppResources.FinanceProcessingText;
                    case InvoiceType.FinanceFailed:
                        return AppResources.FinanceFailedText;
                    default:
                        return string.Empty;
                }
            }
        }

        public bool ShouldDisplayPaymentStatusView
        {
            get => InvoiceTypeVM == PurchaseCellViewModel.InvoiceTypeViewModel.Processing ||
                   InvoiceTypeVM == PurchaseCellViewModel.InvoiceTypeViewModel.Failed ||
                   InvoiceTypeVM == PurchaseCellViewModel.InvoiceTypeViewModel.Paid;
        }

        /// <summary>
        /// Paid shows the status view (see above) but no additional text.
        /// </summary>
        public bool ShouldDisplayAdditionalText
        {
            get => InvoiceTypeVM == PurchaseCellViewModel.InvoiceTypeViewModel.Processing ||
                   InvoiceTypeVM == PurchaseCellViewModel.InvoiceTypeViewModel.Failed;
        }

        public bool ShouldDisplayInvoiceStatusButton
        {
            get => _input.Invoice != null;
        }

        bool HasPaymentLink => !string.IsNullOrEmpty(_input.Invoice.OpenBankingPaymentLink);
        /// <summary>
        /// The &amp;&amp; order ensures HasPaymentLink dereferences Invoice only after the null
        /// check passes.
        /// </summary>
        bool CanPayInvoice => 
            _input.Invoice != null && _input.InvoiceType.AllowsPayment() && HasPaymentLink;

        public RelayCommand ViewInvoiceCommand { get; }
        public PurchaseDetailsCellType CellType => PurchaseDetailsCellType.InvoiceStatus;

        /// <summary>
        /// Reset replaces any existing steps. NoInvoice sets the index to 1 (the awaiting-invoice
        /// step) and Unpaid sets it to 2 (the awaiting-payment step); the 0 branch is not reached
        /// from the constructor.
        /// </summary>
        void SetInvoiceSteps()
        {
            MultiStepProcessViewModel.Steps.Reset(InvoiceStatusSteps());

            MultiStepProcessViewModel.CurrentIndex = InvoiceTypeVM == PurchaseCellViewModel.InvoiceTypeViewModel.NoInvoice ? 1 :
                                                     InvoiceTypeVM == PurchaseCellViewModel.InvoiceTypeViewModel.Unpaid ? 2 :
                                                     0;
        }

        /// <summary>
        /// The order is significant: positions 0, 1 and 2 are the indices SetInvoiceSteps assigns
        /// to CurrentIndex.
        /// </summary>
        System.Collections.Generic.List<StepViewModel> InvoiceStatusSteps()
        {
            return new System.Collections.Generic.List<StepViewModel>()
            {
                new StepViewModel(AppResources.PurchaseConfirmedText, null),
                new StepViewModel(AppResources.AwaitingInvoiceText, null, AppResources.InvoiceReadyText),
                new StepViewModel(AppResources.AwaitingPaymentText)
            };
        }
    }
}
