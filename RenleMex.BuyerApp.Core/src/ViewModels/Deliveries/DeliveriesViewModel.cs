/*
 * Drives the deliveries landing screen, which lists four status entries: requested, scheduled,
 * delivered and cancelled. Tapping an entry runs a private callback that logs a
 * "delivery-status-selected" analytics action for its section and then asks the navigation service
 * to open the delivery vehicles list for the matching category. The footer command logs
 * "view-purchases" and navigates to purchases. NavigationService is assigned by the host after
 * construction, and the view must call ViewWillAppear each time it shows so the screen state gets
 * logged.
 */
using System.Collections.Generic;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Configuration;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.Deliveries
{
    public class DeliveriesViewModel : ViewModelBase
    {
        public DeliveriesViewModel(IAnalyticsLogger analyticsLogger)
        {
            _analyticsLogger = analyticsLogger;
            ViewState = new ViewState();
            // The collection initializer adds entries in this order, so the list shows requested,
            // scheduled, delivered, cancelled. Each entry's tap is bound to a private method of
            // this instance.
            DeliveryEntries = new SmartObservableCollection<DeliveryEntryViewModel>
            {
                DeliveryEntryViewModel.Requested(NavigateToRequestedPage),
                DeliveryEntryViewModel.Scheduled(NavigateToScheduledPage),
                DeliveryEntryViewModel.Delivered(NavigateToDeliveredPage),
                DeliveryEntryViewModel.Cancelled(NavigateToCancelled)
            };

            FooterButtonTappedCommand = new RelayCommand(OnFooterButtonTapped);
        }

        /// <summary>
        /// Every navigation call uses the null-conditional operator, so while this is unset, taps
        /// still log analytics but go nowhere.
        /// </summary>
        public INavigationService NavigationService { get; set; }

        public ViewState ViewState { get; }
        
        public string Title => AppResources.DeliveriesPageTitle;

        public string DeliveriesHeaderText => AppResources.DeliveriesHeaderText;

        public string DeliveriesHeaderLinkPlaceholder => AppResources.DeliveriesHeaderLinkPlaceholder;

        /// <summary>
        /// Read from AppConfiguration.Current on every get rather than cached at construction.
        /// </summary>
        public string DeliveriesHeaderLink => AppConfiguration.Current.DeliveriesFaqLink;

        public bool ShouldDisplayCasErrorView
        {
            get => _hasCasError;
            // MvvmLight's Set raises PropertyChanged only when the new value differs from
            // _hasCasError.
            private set => Set(ref _hasCasError, value);
        }

        public string FooterTitle => AppResources.DeliveriesFooterTitle;

        public string FooterText => AppResources.DeliveriesFooterText;

        public string FooterButtonTitle => AppResources.ViewPurchasesButtonTitle;

        public RelayCommand ErrorButtonTappedCommand { get; }

        public RelayCommand FooterButtonTappedCommand { get; }

        public SmartObservableCollection<DeliveryEntryViewModel> DeliveryEntries { get; }

        /// <summary>
        /// Logs the "delivery:status" state on every call, so each reappearance produces another
        /// state event.
        /// </summary>
        public void ViewWillAppear() => LogViewWillAppear();

        /// <summary>
        /// Logging happens before navigation, so the selection is recorded even when
        /// NavigationService is null.
        /// </summary>
        private void NavigateToCancelled()
        {
            LogDeliveryStatusSelectedAction(CancelledDeliveryStatusSection);
            NavigationService?.NavigateToDeliveryVehicles(new DeliveryVehiclesViewModel.Input { DeliveryCategory = DeliveryVehiclesViewModel.DeliveryCategory.Cancelled });
        }

        private void NavigateToDeliveredPage()
        {
            LogDeliveryStatusSelectedAction(DeliveredDeliveryStatusSection);
            NavigationService?.NavigateToDeliveryVehicles(new DeliveryVehiclesViewModel.Input { DeliveryCategory = DeliveryVehiclesViewModel.DeliveryCategory.Delivered });
        }

        private void NavigateToScheduledPage()
        {
            LogDeliveryStatusSelectedAction(ScheduledDeliveryStatusSection);
            NavigationService?.NavigateToDeliveryVehicles(new DeliveryVehiclesViewModel.Input { DeliveryCategory = DeliveryVehiclesViewModel.DeliveryCategory.Scheduled });
        }

        private void NavigateToRequestedPage()
        {
            LogDeliveryStatusSelectedAction(RequestedDeliveryStatusSection);
            NavigationService?.NavigateToDeliveryVehicles(new DeliveryVehiclesViewModel.Input { DeliveryCategory = DeliveryVehiclesViewModel.DeliveryCategory.Requested });
        }
        private void OnFooterButtonTapped()
        {
            LogViewPurchasesAction();
            NavigationService?.NavigateToPurchases();
        }

        #region Analytics

        /// <summary>
        /// Event names and parameter keys sent through _analyticsLogger; changing them changes what
        /// analytics receives.
        /// </summary>
        private const string ScreenState = "delivery:status";

        private const string DeliveryStatusSelectedAction = "delivery-status-selected";
        private const string DeliveryStatusSection = "delivery-status-section";

        private const string RequestedDeliveryStatusSection = "requested";
        private const string ScheduledDeliveryStatusSection = "scheduled";
        private const string DeliveredDeliveryStatusSection = "delivered";
        private const string CancelledDeliveryStatusSection = "cancelled";

        private const string ViewPurchasesActionName = "view-purchases";
        private const string ErrorActionName = "error";
        private const string ErrorReason = "error-reason";

        private readonly IAnalyticsLogger _analyticsLogger;

        #endregion

        #region Analytics methods

        private void LogViewWillAppear()
        {
            _analyticsLogger.LogState(ScreenState);
        }

        /// <summary>
        /// Builds a one-entry parameter map. For example, tapping Scheduled logs action
        /// "delivery-status-selected" with {"delivery-status-section": "scheduled"}.
        /// </summary>
        private void LogDeliveryStatusSelectedAction(string section)
        {
            var parameters = new Dictionary<string, string>
            {
                [DeliveryStatusSection] = section
            };

            _analyticsLogger.LogAction(DeliveryStatusSelectedAction, parameters);
        }

        private void LogViewPurchasesAction()
        {
            _analyticsLogger.LogAction(ViewPurchasesActionName);
        }

        /// <summary>
        /// Sends the "error" action with the given reason under the "error-reason" key.
        /// </summary>
        private void LogError(string reason)
        {
            var parameters = new Dictionary<string, string>
            {
                [ErrorReason] = reason
            };

            _analyticsLogger.LogAction(ErrorActionName, parameters);
        }

        #endregion

        private bool _hasCasError;

        /// <summary>
        /// Implemented by the host so this view model can request page changes without referencing
        /// views. Deliveries pass a DeliveryVehiclesViewModel.Input carrying the chosen category.
        /// </summary>
        public interface INavigationService
        {
            void NavigateToPurchases();

            void NavigateToDeliveryVehicles(DeliveryVehiclesViewModel.Input input);
        }
    }
}
