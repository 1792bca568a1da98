/*
 * Drives the description cell on the vehicle details screen, showing the description and sale type
 * plus a button that tracks or untracks the vehicle through the tracking service. The command
 * picks track or untrack from the current state, logs an analytics action and calls the service.
 * The in-progress flag and the tracking state change only in handlers for the service's triggered,
 * successful and error events, and each handler acts only for this vehicle's registration number.
 * While a request is in progress the command cannot execute, and the button title follows the
 * state.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.Views.Navigation;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails
{
    public class VehicleDetailsDescriptionCellViewModel : ViewModelBase, IVehicleDetailsCellViewModel
    {
        /// <summary>
        /// Action names sent to the analytics logger, each with the same vehicle parameter set.
        /// </summary>
        private const string TrackActionName = "Track";
        private const string UntrackActionName = "Untrack";
        
        private ITrackingService _trackingService;
        private VehicleTrackingState _vehicleTrackingState;
        private bool _trackUntrackRequestInProgress;
        private VehicleDetailsViewInput _input;
        private IAnalyticsLogger _analyticsLogger;

        internal VehicleDetailsDescriptionCellViewModel(VehicleDetailsViewInput input, ITrackingService trackingService, IAnalyticsLogger analyticsLogger)
        {
            _input = input;
            _trackingService = trackingService;
            _analyticsLogger = analyticsLogger;

            // The service raises these events for any vehicle, so each handler below compares
            // registration numbers before it changes anything.
            _trackingService.TrackTriggered += TrackTriggered;
            _trackingService.TrackError += TrackError;
            _trackingService.TrackSuccessful += TrackSuccessful;

            _trackingService.UntrackTriggered += UntrackTriggered;
            _trackingService.UntrackError += UntrackError;
            _trackingService.UntrackSuccessful += UntrackSuccessful;

            TrackUntrackButtonTitle = AppResources.VehicleDetailsUntrackButtonTitle;
            // Can-execute is false while a request is in progress, and the
            // TrackUntrackRequestInProgress setter calls RaiseCanExecuteChanged so bound controls
            // query it again.
            TrackUntrackCommand = new RelayCommand(async () =>
                await TrackOrUntrackVehicleAsync(),
                () => !TrackUntrackRequestInProgress);
            // Goes through the setter, so the title is set again from the initial flag: Untrack
            // when tracked, Track otherwise.
            VehicleTrackingState = Input.IsTracked ? VehicleTrackingState.Tracked : VehicleTrackingState.Untracked;
        }

        public VehicleDetailsCellType Type => VehicleDetailsCellType.Description;
        public string Description => _input.Description;
        public string SaleTypeName => _input.SaleTypeName;
        public string TrackUntrackButtonTitle { get; internal set; }
        public RelayCommand TrackUntrackCommand { get; private set; }
        public VehicleDetailsViewInput Input { get => _input; set => _input = value; }

        public bool TrackUntrackRequestInProgress
        {
            get => _trackUntrackRequestInProgress;
            private set
            {
                _trackUntrackRequestInProgress = value;
                // Raised on every assignment, even when the value is unchanged.
                TrackUntrackCommand.RaiseCanExecuteChanged();
            }
        }

        public VehicleTrackingState VehicleTrackingState
        {
            get => _vehicleTrackingState;
            internal set
            {
                if (value == VehicleTrackingState.Tracked)
                {
                    TrackUntrackButtonTitle = AppResources.VehicleDetailsUntrackButtonTitle;
                }
                else
                {
                    TrackUntrackButtonTitle = AppResources.VehicleDetailsTrackButtonTitle;
                }

                // The title is assigned before Set raises the change notification, so listeners
                // reacting to the new state read the matching title.
                Set(ref _vehicleTrackingState, value);
            }
        }

        public async Task TrackOrUntrackVehicleAsync()
        {
            // Tracked leads to untrack, and any other state leads to track.
            if (VehicleTrackingState == VehicleTrackingState.Tracked)
            {
                // Each listed exception ends here without a rethrow, so the awaiting command sees
                // no failure, and this method never changes the flag or the state itself.
                try
                {
                    LogUntrackAction();
                    // Untracking needs the sale code as well as the registration number.
                    await _trackingService.UntrackVehicleAsync(Input.RegistrationNumber, Input.SaleCode, Input.InventoryId);
                }
                catch (RequestCanceledDueToNoReauthException)
                {
                }
                catch (ApiException)
                {
                }
            }
            else
            {
                try
                {
                    LogTrackAction();
                    // Tracking sends no sale code, only the registration number and inventory id.
                    await _trackingService.TrackVehicleAsync(Input.RegistrationNumber, Input.InventoryId);
                }
                catch (RequestCanceledDueToNoReauthException)
                {
                }
                catch (VehicleNotInAuctionViewException)
                {
                }
                catch (VehicleNotInPhysicalOrLiveOnlineSaleException)
                {
                }
                catch (ApiException)
                {
                }
            }
        }

        private void LogTrackAction()
        {
            _analyticsLogger.LogAction(TrackActionName, CreateVehicleDetailsParameters(), false);
        }

        private void LogUntrackAction()
        {
            _analyticsLogger.LogAction(UntrackActionName, CreateVehicleDetailsParameters(), false);
        }

        private Dictionary<string, string> CreateVehicleDetailsParameters()
        {
            // Values are read from Input each time an action is logged, so replacing Input changes
            // later logs, and a null field stays null in the dictionary.
            return new Dictionary<string, string>
            {
                ["VRM"] = Input.RegistrationNumber,
                ["SaleCode"] = Input.SaleCode,
                ["LotNumber"] = Input.LotNumber
            };
        }

        private void UntrackTriggered(object sender, UntrackEventArgs e)
        {
            // Ordinal, case-sensitive string equality, so an event for any other vehicle leaves
            // this cell unchanged.
            if (e.RegistrationNumber == Input.RegistrationNumber)
            {
                TrackUntrackRequestInProgress = true;
            }
        }

        private void UntrackSuccessful(object sender, UntrackEventArgs e)
        {
            if (e.RegistrationNumber == Input.RegistrationNumber)
            {
                TrackUntrackRequestInProgress = false;
                VehicleTrackingState = VehicleTrackingState.Untracked;
            }
        }

        private void UntrackError(object sender, UntrackEventArgs e)
        {
            if (e.RegistrationNumber == Input.RegistrationNumber)
            {
                TrackUntrackRequestInProgress = false;
                // A failed untrack puts back the state held before the request, so the vehicle
                // stays Tracked.
                VehicleTrackingState = VehicleTrackingState.Tracked;
            }
        }

        private void TrackTriggered(object sender, TrackEventArgs e)
        {
            if (e.RegistrationNumber == Input.RegistrationNumber)
            {
                TrackUntrackRequestInProgress = true;
            }
        }

        private void TrackSuccessful(object sender, TrackEventArgs e)
        {
            if (e.RegistrationNumber == Input.RegistrationNumber)
            {
                TrackUntrackRequestInProgress = false;
                VehicleTrackingState = VehicleTrackingState.Tracked;
            }
        }

        private void TrackError(object sender, TrackEventArgs e)
        {
            if (e.RegistrationNumber == Input.RegistrationNumber)
            {
                TrackUntrackRequestInProgress = false;
                // A failed track falls back to Untracked, the mirror of UntrackError.
                VehicleTrackingState = VehicleTrackingState.Untracked;
            }
        }
    }
}
