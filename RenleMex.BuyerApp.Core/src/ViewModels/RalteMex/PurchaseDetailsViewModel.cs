/*
 * Drives the purchase details screen: assigning Input rebuilds an ordered list of cell view models
 * (invoice status, images, description, reports, mileage and pricing, items) that the view binds
 * to. Cells call back into this view model when an image, a report link or the invoice is tapped.
 * Each of those handlers logs an analytics action, then asks NavigationService to open the
 * gallery, the report or the invoice screen. The images and reports cells are also kept in fields
 * so later calls can reach them. Input must be set before ViewWillAppear or any image callback,
 * because those read it or the images cell.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Configuration;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
using RenleMex.BuyerApp.Core.Views.Navigation;
using GalaSoft.MvvmLight;

namespace RenleMex.BuyerApp.Core.ViewModels.RalteMex
{
    public class PurchaseDetailsViewModel : ViewModelBase, VehicleDetailsImagesCellViewModel.IImageCellViewModelListener
    {
        /// <summary>
        /// Used both as the analytics state name and as the source screen passed to the image
        /// gallery.
        /// </summary>
        private const string ScreenName = "Purchase_details";
        private const string ConditionReportActionName = "Cond_report";
        private const string MechanicalReportActionName = "Mech_report";
        private const string ViewInvoiceActionName = "Invoice_Modal_Opened";

        private PurchaseDetailsViewInput _input;
        private VehicleDetailsImagesCellViewModel _imagesCellViewModel;
        private VehicleDetailsReportsCellViewModel _reportsCellViewModel;
        private IAnalyticsLogger _analyticsLogger;
        private IAppConfiguration _appConfiguration;

        #region Analytics

        private void LogViewWillAppear() {
            var parameters = CreateVehicleDetailsParameters();
            parameters.Add("InvoiceStatus", Input.InvoiceTypeRaw);
            _analyticsLogger.LogState(ScreenName, parameters);
        }

        private void LogConditionReportTappedAction()
        {
            _analyticsLogger.LogAction(ConditionReportActionName, CreateVehicleDetailsParameters());
        }

        private void LogMechanicalReportTappedAction()
        {
            _analyticsLogger.LogAction(MechanicalReportActionName, CreateVehicleDetailsParameters());
        }

        private void LogViewInvoiceTappedAction()
        {
            var parameters = CreateVehicleDetailsParameters();
            parameters.Add("InvoiceStatus", Input.InvoiceTypeRaw);
            _analyticsLogger.LogAction(ViewInvoiceActionName, parameters);
        }

        /// <summary>
        /// Shared base of the analytics payloads shown here; each call builds a new dictionary, so
        /// a caller can add keys such as InvoiceStatus without touching other events. The
        /// collection initializer and Add throw on duplicate keys, so callers must not add these
        /// four keys again.
        /// </summary>
        private Dictionary<string, string> CreateVehicleDetailsParameters()
        {
            return new Dictionary<string, string>
            {
                { "VRM", Input.VehicleDetailsViewInput.RegistrationNumber },
                { "vehicle-type", Input.VehicleDetailsViewInput.VehicleType },
                { "SaleCode", Input.VehicleDetailsViewInput.SaleCode },
                { "LotNumber", Input.VehicleDetailsViewInput.LotNumber }
            };
        }

        #endregion

        public ObservableCollection<IPurchaseDetailsCellViewModel> CellViewModels { get; } = new ObservableCollection<IPurchaseDetailsCellViewModel>();

        public PurchaseDetailsViewModel(IAnalyticsLogger analyticsLogger, IAppConfiguration appConfiguration)
        {
            _analyticsLogger = analyticsLogger;
            _appConfiguration = appConfiguration;
            Title = AppResources.VehicleDetailsTitle;
        }

        public INavigationService NavigationService { get; set; }

        public string Title { get; }

        public PurchaseDetailsViewInput Input
        {
            get
            {
                return _input;
            }
            set
            {
                // Setting Input is the only trigger that rebuilds the cells; changing properties
                // of the existing input object afterwards does not refresh them.
                _input = value;
                ConfigureWithVehicleDetailsViewInput();
            }
        }

        public bool CanDisplayVideo => false;

        /// <summary>
        /// Finds the tapped image's position and opens the gallery there with the full image list,
        /// e.g. tapping the third of five images opens it at index 2. An image missing from the
        /// cell's list gives -1, and nothing opens.
        /// </summary>
        public void OnImageTapped(VehicleDetailsImageViewModel vm)
        {
            var index = _imagesCellViewModel.ImageViewModels.IndexOf(vm);

            var images = _imagesCellViewModel.ImageViewModels.Select(vm => vm.Image).ToList();

            if (index >= 0)
            {
                NavigationService
                    ?.NavigateToImageGallery(new VehicleImageGalleryInput(ScreenName, index, images, _input.VehicleDetailsViewInput));
            }
        }

        public void ViewWillAppear()
        {
            LogViewWillAppear();
        }

        public void OnImageSwiped(int index)
        {
            
        }

        /// <summary>
        /// Hands the gallery's final position back to the images cell.
        /// </summary>
        public void OnImageGalleryDismissed(int currentPosition)
        {
            _imagesCellViewModel.OnImageGalleryDismissed(currentPosition);
        }

        private void ConfigureWithVehicleDetailsViewInput()
        {
            // Cleared first, so each Input assignment replaces the cells instead of appending a
            // second set.
            CellViewModels.Clear();

            var vehicleDetailsViewInput = Input.VehicleDetailsViewInput;

            // The invoice cell appears when there is an invoice object or any status other than
            // NoInvoice, so a status with no invoice object still shows it.
            if (Input.Invoice is not null || Input.InvoiceType != InvoiceType.NoInvoice)
            {
                CellViewModels.Add(new PurchaseDetailsInvoiceStatusCellViewModel(Input, ViewInvoiceTapped));
            }

            // The assignment inside Add keeps a reference for OnImageTapped and
            // OnImageGalleryDismissed; passing this makes this instance receive the image
            // callbacks.
            CellViewModels.Add(_imagesCellViewModel = VehicleDetailsImagesCellViewModel.CreateForVehicleDetails(vehicleDetailsViewInput, _analyticsLogger, this));

            CellViewModels.Add(new PurchaseDetailsDescriptionCellViewModel(vehicleDetailsViewInput));

            CellViewModels.Add(_reportsCellViewModel = new VehicleDetailsReportsCellViewModel(MechanicalReportLinkTapped, ConditionReportLinkTapped));

            CellViewModels.Add(new VehicleDetailsMileageAndPricingCellViewModel(vehicleDetailsViewInput));

            CellViewModels.Add(new PurchaseDetailsItemsCellViewModel(vehicleDetailsViewInput));

            // Links and grade are set after the reports cell exists, because its constructor takes
            // only the tap handlers.
            _reportsCellViewModel.ReportLinks = vehicleDetailsViewInput.ReportLinks;
            _reportsCellViewModel.Grade = vehicleDetailsViewInput.Grade;
        }

        private void MechanicalReportLinkTapped(ApiClient.Data.Link mechanicalReportLink)
        {
            LogMechanicalReportTappedAction();

            // Href goes through new Uri, which throws for a null or relative string before any
            // navigation happens.
            NavigationService
                ?.NavigateToReport(new VehicleDetailsReportViewInput(new Uri(mechanicalReportLink.Href)));
        }

        private void ConditionReportLinkTapped(ApiClient.Data.Link conditionReportLink)
        {
            LogConditionReportTappedAction();

            NavigationService
                ?.NavigateToReport(new VehicleDetailsReportViewInput(new Uri(conditionReportLink.Href)));
        }

        private void ViewInvoiceTapped()
        {
            LogViewInvoiceTappedAction();

            // Copies the invoice fields into the invoice screen's own input type and flattens the
            // nested vehicle identifiers into it.
            var input = new InvoiceDetailsViewModel.Input
            {
                Invoice = Input.Invoice,
                InvoiceType = Input.InvoiceType,
                InvoiceTypeRaw = Input.InvoiceTypeRaw,
                Vrm = Input.VehicleDetailsViewInput.RegistrationNumber,
                VehicleType = Input.VehicleDetailsViewInput.VehicleType,
                SaleCode = Input.VehicleDetailsViewInput.SaleCode,
                LotNumber = Input.VehicleDetailsViewInput.LotNumber,
                DeliveryStatus = Input.DeliveryStatus,
                IsCentralOffsiteLocation = Input.IsCentralOffsiteLocation,
                SaleResultItemIdentifier = Input.SaleResultItemIdentifier,
                Location = Input.Location,
                SaleDate = Input.VehicleDetailsViewInput.SaleDate
            };

            NavigationService.NavigateToInvoiceDetails(input);
        }

        /// <summary>
        /// Navigation contract for this screen: gallery and report navigation come from the
        /// inherited interfaces, and invoice details is added here.
        /// </summary>
        public interface INavigationService : IVehicleImageGalleryNavigationService, IVehicleDetailsReportNavigationService
        {
            void NavigateToInvoiceDetails(InvoiceDetailsViewModel.Input input);
        }
    }
}
