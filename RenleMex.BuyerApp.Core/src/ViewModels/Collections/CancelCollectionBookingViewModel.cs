/*
 * Drives a screen that cancels one collection booking. The constructor copies the input's vehicles
 * into BookedVehicles and builds two commands whose CanExecute both depend on CancelInProgress.
 * Tapping cancel sets that flag and calls the collections service with the booking reference. On
 * success it dismisses through NavigationService, and on an ApiException it raises the error flag;
 * either way it then logs the confirmation event and clears the flag. NavigationService is
 * assigned after construction, and while it is null both dismiss paths do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.Collections
{
    public class CancelCollectionBookingViewModel : ViewModelBase
    {
        private const string CancelConfirmationActionName = "cancel-collection-confirmation\t";
        private RenleMex.BuyerApp.Core.Analytics.IAnalyticsLogger _analyticsLogger;
        private RenleMex.BuyerApp.Core.Services.ICollectionsService _collectionsService;
        private bool _shouldDisplayError;
        private bool _cancelInProgress;
        /// <summary>
        /// Every display, logging and service path reads this input. Vehicles is enumerated in the
        /// constructor and in the confirmation log, so it must be non-null.
        /// </summary>
        private CancelCollectionBookingViewModel.CancelCollectionBookingInput _input;

        private const string CollectionVrmsAnalyticsKey = "collection-vrms";
        private const string CollectionVehicleTypesAnalyticsKey = "collection-vehicleTypes";
        private const string NumberOfVrmsAnalyticsKey = "number-of-vrms";
        private const string TodaysDateAnalyticsKey = "todays-date";
        private const string BookingReferenceAnalyticsKey = "booking-ref";

        /// <summary>
        /// Builds the confirmation event. Registrations and vehicle types are each joined with a
        /// "|" separator, and the vehicle count is written as text (two vehicles give "2"). The
        /// local time is written in DateTime's default, culture-dependent format.
        /// </summary>
        private void LogCancelBookingConfirmation()
        {
            var data = new Dictionary<string, string>
            {
                [CollectionVrmsAnalyticsKey] = _input.Vehicles.Select(vehicle => vehicle.RegistrationNumber).JoinString("|"),
                [CollectionVehicleTypesAnalyticsKey] = _input.Vehicles.Select(vehicle => vehicle.VehicleType).JoinString("|"),
                [NumberOfVrmsAnalyticsKey] = $"{_input.Vehicles.Count()}",
                [TodaysDateAnalyticsKey] = $"{DateTime.Now}",
                [BookingReferenceAnalyticsKey] = _input.BookingReference
            };

            this._analyticsLogger.LogAction(CancelConfirmationActionName, data);
        }

        /// <summary>
        /// Sends a generic "error" action whose reason value identifies the failed cancel request.
        /// </summary>
        private void LogCancellationError()
        {
            var data = new Dictionary<string, string>
            {
                ["error-reason"] = "Cancel_collection_request"
            };
            _analyticsLogger.LogAction("error", data);
        }

        public SmartObservableCollection<BookCollectionVehicleViewModel> BookedVehicles { get; } = new SmartObservableCollection<BookCollectionVehicleViewModel>();

        public CancelCollectionBookingViewModel(RenleMex.BuyerApp.Core.Services.ICollectionsService collectionsService, RenleMex.BuyerApp.Core.Analytics.IAnalyticsLogger analyticsLogger, CancelCollectionBookingViewModel.CancelCollectionBookingInput input)
        {
            this._collectionsService = collectionsService;
            this._analyticsLogger = analyticsLogger;
            this._input = input;
            this.CreateVehicleList();
            // Both commands report CanExecute false while CancelInProgress is true, so neither can
            // run while the cancel call is pending.
            this.DismissCommand = new RelayCommand(new System.Action(this.OnDismissButtonTapped), new Func<bool>((() => !this.CancelInProgress)));
            // The async lambda is cast to Action, so executing the command starts
            // OnCancelButtonTapped and returns without waiting for the task.
            this.CancelBookingCommand = new RelayCommand((System.Action)(async () => await this.OnCancelButtonTapped()), new Func<bool>((() => !this.CancelInProgress)));
        }

        public CancelCollectionBookingViewModel.INavigationService NavigationService { get; set; }

        public string BookingReferenceWarning => AppResources.BookingReferenceWarningText;

        public string BookingReferenceText => string.Format(AppResources.BookingReferenceText, this._input.BookingReference);

        public string BookedVehiclesWarning => AppResources.BookedVehiclesWarningText;

        public string CancelButtonTitle => AppResources.CancelCollection;

        public string BackButtonTitle => AppResources.BackToCollections;

        public string ErrorTitle => AppResources.GenericErrorTitle;

        public string ErrorMessage => AppResources.CancelCollectionErrorText;

        public bool CancelInProgress
        {
            get => this._cancelInProgress;
            // Set returns false when the value is unchanged, so the commands re-evaluate
            // CanExecute only on a real change.
            internal set
            {
                if (!this.Set<bool>(ref this._cancelInProgress, value, false, "CancelInProgress"))
                    return;
                this.DismissCommand.RaiseCanExecuteChanged();
                this.CancelBookingCommand.RaiseCanExecuteChanged();
            }
        }

        public bool ShouldDisplayErrorMessage
        {
            get => this._shouldDisplayError;
            private set => this.Set<bool>(ref this._shouldDisplayError, value, false, "ShouldDisplayErrorMessage");
        }

        public RelayCommand DismissCommand { get; }

        public RelayCommand CancelBookingCommand { get; }

        /// <summary>
        /// Returns a Task, so a caller other than the command can await the whole cancel. The flag
        /// is raised first to disable both buttons, and any earlier error is hidden before the
        /// service call.
        /// </summary>
        public virtual async Task OnCancelButtonTapped()
        {
            try
            {
                this.CancelInProgress = true;
                this.ShouldDisplayErrorMessage = false;
                await this._collectionsService.CancelCollectionBookingAsync(this._input.BookingReference);
                // The early return on a null navigation service still passes through finally, so
                // logging and the flag reset happen either way.
                var navigationService = this.NavigationService;
                if (navigationService == null)
                    return;
                navigationService.DismissScreenWithCancelCollectionStatus();
            }
            catch (ApiException)
            {
                // Only ApiException is caught. The error flag stays set until the next attempt
                // clears it at the start.
                this.ShouldDisplayErrorMessage = true;
                this.LogCancellationError();
            }
            finally
            {
                // This runs after success, after a handled ApiException and after the early
                // return, so the confirmation event is logged on each of these paths before the
                // buttons are enabled again.
                this.LogCancelBookingConfirmation();
                this.CancelInProgress = false;
            }
        }

        /// <summary>
        /// Each item gets only the description of its source vehicle; registration and type stay in
        /// _input for logging.
        /// </summary>
        private void CreateVehicleList()
        {
            foreach (var vehicle in this._input.Vehicles)
            {
                this.BookedVehicles.Add(new BookCollectionVehicleViewModel()
                {
                    CollectionVehicleDescription = vehicle.CollectionVehicleDescription
                });
            }
        }

        private void OnDismissButtonTapped()
        {
            this.NavigationService?.Dismiss();
        }

        /// <summary>
        /// Carries the booking being cancelled; BookingReference and Vehicles are the members this
        /// class reads.
        /// </summary>
        public class CancelCollectionBookingInput
        {
            public bool CanCancelBooking { get; set; }

            public int CancellationDeadline { get; set; }

            public string BranchLocation { get; set; }

            public string BookingReference { get; set; }

            public List<BookCollectionVehicleViewModel> Vehicles { get; set; }
        }

        /// <summary>
        /// Implemented by the hosting screen. Dismiss leaves without cancelling, and
        /// DismissScreenWithCancelCollectionStatus is called after a successful cancel.
        /// </summary>
        public interface INavigationService
        {
            void Dismiss();

            void DismissScreenWithCancelCollectionStatus();
        }
    }
}
