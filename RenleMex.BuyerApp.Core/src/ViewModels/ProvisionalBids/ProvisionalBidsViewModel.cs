/*
 * Loads the provisional bids for the current session id from the bids service and wraps each
 * vehicle in a cell view model. It keeps the full cell list and a displayed subset filtered by one
 * bid status. A fetch sets the view state to Loading, cancels any earlier request and clears the
 * full list. On success it rebuilds both lists and picks Content or NoContent; an API error sets
 * Error. Each cell reports taps back through the listener interface, and every handler logs an
 * analytics action before navigating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RenleMex.ApiClient;
using RenleMex.ApiClient.Data;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.Views;
using RenleMex.BuyerApp.Core.Views.Navigation;
using CommunityToolkit.Mvvm.Messaging;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using BidStatus = RenleMex.BuyerApp.Api.Data.BuyerApi.BidStatus;

namespace RenleMex.BuyerApp.Core.ViewModels.ProvisionalBids
{
    /// <summary>
    /// Each ProvisionalBidVehicleViewModel built in FetchProvisionalBidsAsync receives this
    /// instance as its listener, so cell taps arrive in the On…Tapped methods below.
    /// </summary>
    public class ProvisionalBidsViewModel : ViewModelBase, ProvisionalBidVehicleViewModel.IProvisionalBidVehicleViewModelListener
    {
        /// <summary>
        /// These screen, action and attribute names are sent as-is to the analytics logger, so
        /// changing any of them changes what is recorded.
        /// </summary>
        private const string ProvisionalBidsScreenName = "bids:provisionals";
        private const string ApiCallCompleteActionName = "api-call-complete|bids:provisionals";
        private const string MechanicalReportTappedActionName = "mech_report";
        private const string ConditionReportTappedActionName = "cond_report";
        private const string InfoModalTappedActionName = "info_modal";
        private const string HelpInfoLinkTapped = "help_info_link";
        private const string NoteActionName = "notes";
        private const string ErrorActionName = "error";
        private const string RetryActionName = "retry";
        private const string VrmNumberKey = "number-of-vrms";
        private const string VrmKey = "VRM";
        private const string VehicleTypeKey = "vehicle-type";
        private const string SaleCodeKey = "Sale No";
        private const string FacetsKey = "All Facets";
        private const string MechReportComboKey = "MechReportCombo";
        private const string HelpLinkKey = "help-info";
        private const string NoteDetailsKey = "note-details";
        private const string ErrorReasonKey = "Error";

        private readonly IBidsService _bidsService;
        private readonly IAnalyticsLogger _analyticsLogger;

        /// <summary>
        /// Replaced on every fetch after the old one is cancelled. If the service honours the
        /// token, the earlier request ends in the silent OperationCanceledException branch instead
        /// of writing its results.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// CurrentGuid is read on every fetch rather than stored, so each request uses whatever id
        /// the container holds at that moment.
        /// </summary>
        private IGuidContainer _sessionIdContainer;
        /// <summary>
        /// Assigned before LogApiCallComplete runs, which reads its vehicle count.
        /// </summary>
        private ProvisionalBidsResults _provisionalBidsResults;
        /// <summary>
        /// Null means no filter. GetBidStatus only ever produces Active, Unsuccessful or null.
        /// </summary>
        private BidStatus? _appliedStatus;

        /// <summary>
        /// Bound to the view. It is always rebuilt whole with Reset from
        /// ProvisionalBidVehicleCells, so it holds only cells from that list.
        /// </summary>
        public SmartObservableCollection<ProvisionalBidVehicleViewModel> DisplayedProvisionalBidVehicleCells { get; } = new SmartObservableCollection<ProvisionalBidVehicleViewModel>();

        /// <summary>
        /// Unfiltered cells from the last successful fetch. It is the source for filtering, facet
        /// counts and CanApplyFilters.
        /// </summary>
        private SmartObservableCollection<ProvisionalBidVehicleViewModel> ProvisionalBidVehicleCells { get; }

        public ProvisionalBidsViewModel(
            IBidsService bidsService,
            IAnalyticsLogger analyticsLogger,
            IGuidContainer guidContainer)
        {
            _bidsService = bidsService;
            _analyticsLogger = analyticsLogger;
            _sessionIdContainer = guidContainer;

            ViewState = new ViewState();
            ProvisionalBidVehicleCells = new SmartObservableCollection<ProvisionalBidVehicleViewModel>();

            // The filter command is enabled only while CanApplyFilters finds cells. It re-queries
            // that only when RaiseCanExecuteChanged is called after a successful fetch.
            ErrorButtonTappedCommand = new RelayCommand(OnErrorButtonTapped);
            FilterTappedCommand = new RelayCommand(OnFilterTapped, CanApplyFilters);
            UnderstandingProvisionalBidsTappedCommand = new RelayCommand(OnUnderstandingProvisionalBidsTapped);
        }

        /// <summary>
        /// Set from outside after construction. Most calls use ?., so a tap before it is set does
        /// nothing, but OnUnderstandingProvisionalBidsTapped calls it directly.
        /// </summary>
        public INavigationService NavigationService { get; set; }

        public ViewState ViewState { get; }

        public RelayCommand ErrorButtonTappedCommand { get; }

        public RelayCommand FilterTappedCommand { get; }

        public RelayCommand UnderstandingProvisionalBidsTappedCommand { get; }

        public string Title => AppResources.ProvisionalBidsPageTitle;

        public string LoadingTitle => AppResources.ProvisionalsLoadingTitle;

        public string ErrorTitle => AppResources.GenericErrorTitle;

        public string ErrorMessage => AppResources.ProvisionalsErrorMessage;

        public string ErrorButtonTitle => AppResources.TryAgain;

        public string NoContentTitle => AppResources.ProvisionalsNoContentTitle;

        public string NoContentMessage => AppResources.ProvisionalsNoContentMessage;

        public string FilterButtonTitle => AppResources.FilterButtonTitle;

        public string UnderstandingProvisionalBids => AppResources.UnderstandingProvisionalBids;

        private ViewState.State CurrentViewState
        {
            get => ViewState.CurrentState;
            set => ViewState.CurrentState = value;
        }

        /// <summary>
        /// Setting the filter recomputes the displayed list at once. Null shows every cell;
        /// otherwise only cells whose BiddingInformation.BidStatus equals the value are shown.
        /// Example: with 5 cells, 2 of them Active, setting Active displays 2 and setting null
        /// displays 5.
        /// </summary>
        private BidStatus? AppliedStatus
        {
            get => _appliedStatus;
            set
            {
                _appliedStatus = value;
                var filteredViewModels = !_appliedStatus.HasValue ?
                    ProvisionalBidVehicleCells.ToList():
                    ProvisionalBidVehicleCells.Where(vehicle => vehicle.ProvisionalBidVehicle.BiddingInformation.BidStatus == _appliedStatus).ToList();

                DisplayedProvisionalBidVehicleCells.Reset(filteredViewModels);
            }
        }

        /// <summary>
        /// This is async void because it is a view lifecycle hook. Each appearance logs the screen
        /// state and refetches.
        /// </summary>
        public async void ViewWillAppear()
        {
            LogProvisionalBidsViewWillAppear();
            await FetchProvisionalBidsAsync();
        }

        public virtual async Task FetchProvisionalBidsAsync()
        {
            // Loading is set before anything else, so the view leaves Content or Error even if the
            // request is cancelled later.
            CurrentViewState = ViewState.State.Loading;

            _cancellationTokenSource?.Cancel();
            _cancellationTokenSource = new CancellationTokenSource();

            // Clearing before the request means a failed or cancelled fetch leaves the full list
            // empty. DisplayedProvisionalBidVehicleCells keeps its earlier cells until the next
            // successful Reset.
            ProvisionalBidVehicleCells.Clear();

            try
            {
                _provisionalBidsResults = await _bidsService.FetchProvisionalBidsListAsync(_sessionIdContainer.CurrentGuid, _cancellationTokenSource.Token);

                // Cells keep the order the service returned the vehicles in.
                var viewModels = _provisionalBidsResults.Vehicles.Select(vehicle => new ProvisionalBidVehicleViewModel(vehicle, this)).ToList();
                // Logged before the lists are rebuilt; it depends only on _provisionalBidsResults,
                // which is already set.
                LogApiCallComplete();
                ProvisionalBidVehicleCells.Reset(viewModels);

                // Reapplies the current filter to the new data with the same rule as the
                // AppliedStatus setter, without reassigning the filter.
                var filteredViewModels = !AppliedStatus.HasValue ?
                    ProvisionalBidVehicleCells.ToList() :
                    ProvisionalBidVehicleCells.Where(vehicle =>
                        vehicle.ProvisionalBidVehicle.BiddingInformation.BidStatus == AppliedStatus).ToList();
                DisplayedProvisionalBidVehicleCells.Reset(filteredViewModels);

                // The state comes from the unfiltered result. A filter that matches no vehicle
                // still shows Content with an empty list.
                CurrentViewState = _provisionalBidsResults.Vehicles.Any() ? ViewState.State.Content : ViewState.State.NoContent;
                // Tells the filter command to re-check CanApplyFilters now that the full list has
                // changed.
                FilterTappedCommand.RaiseCanExecuteChanged();
            }
            catch (RequestCanceledDueToNoReauthException)
            {

            }
            catch (OperationCanceledException)
            {

            }
            catch (ApiException)
            {
                // Only ApiException counts as a failure here: it is logged and shows the error
                // view. The two cancellation catches leave the state at Loading and log nothing,
                // and any other exception propagates to the caller.
                LogError();
                CurrentViewState = ViewState.State.Error;
            }
        }

        /// <summary>
        /// Both report handlers log the cell's VRM, vehicle type and sale code plus the combo
        /// string, then open link.Href as a report. The single-argument Uri constructor throws
        /// UriFormatException on a relative or malformed Href.
        /// </summary>
        public void OnMechanicalReportTapped(ProvisionalBidVehicleViewModel provisionalBidVehicleViewModel, Link link, string mechReportCombo)
        {
            LogMechanicalReportTapped(provisionalBidVehicleViewModel, mechReportCombo);
            NavigationService?.NavigateToReport(new VehicleDetailsReportViewInput(new Uri(link.Href)));
        }

        public void OnConditionReportTapped(ProvisionalBidVehicleViewModel provisionalBidVehicleViewModel, Link link, string mechReportCombo)
        {
            LogConditionReportTapped(provisionalBidVehicleViewModel, mechReportCombo);
            NavigationService?.NavigateToReport(new VehicleDetailsReportViewInput(new Uri(link.Href)));
        }

        public void OnInfoIconTapped(ProvisionalBidVehicleViewModel provisionalBidVehicleViewModel)
        {
            LogInfoIconTapped(provisionalBidVehicleViewModel);
            NavigationService?.OpenProvisionalBidInfo();
        }

        /// <summary>
        /// The note view receives the whole cell view model, not just its data.
        /// </summary>
        public void OnVehicleNoteTapped(ProvisionalBidVehicleViewModel provisionalBidVehicleViewModel, string mechReportCombo)
        {
            LogNoteAction(provisionalBidVehicleViewModel, mechReportCombo);
            NavigationService?.NavigateToVehicleNote(new VehicleNoteViewInput(provisionalBidVehicleViewModel));
        }

        /// <summary>
        /// Only the first selected string is used, so at most one status filters the list. An
        /// unrecognised string maps to null and shows every cell. Example: an empty list gives
        /// null; a list starting with the Unsuccessful label gives Unsuccessful.
        /// </summary>
        public void OnFiltersApplied(List<string> selectedStatus)
        {
            if (selectedStatus.Any())
            {
                AppliedStatus = GetBidStatus(selectedStatus.First());
            }
            else
            {
                AppliedStatus = null;
            }
        }

        /// <summary>
        /// Dismissing the filter screen logs the same screen state that ViewWillAppear logs.
        /// </summary>
        public void OnFiltersDismissed()
        {
            LogProvisionalBidsViewWillAppear();
        }

        /// <summary>
        /// Retry keeps the applied filter, which FetchProvisionalBidsAsync reapplies to the new
        /// data.
        /// </summary>
        private async void OnErrorButtonTapped()
        {
            LogRetry();
            await FetchProvisionalBidsAsync();
        }

        /// <summary>
        /// Facet counts come from the full list, so they do not change with the applied filter.
        /// Example: 3 Active and 1 Unsuccessful cells give facets of 3 and 1 whatever is selected.
        /// </summary>
        private void OnFilterTapped()
        {
            var activeVehicleCount = ProvisionalBidVehicleCells.Where(it => it.ProvisionalBidStatus == BidStatus.Active);
            var validStatus = new FacetItemValue 
            {
                Description = AppResources.ProvisionalBidStatusActive,
                Count = activeVehicleCount.Count()
            };

            var unsuccessfulVehicleCount = ProvisionalBidVehicleCells.Where(it => it.ProvisionalBidStatus == BidStatus.Unsuccessful);
            var invalidStatus = new FacetItemValue
            {
                Description = AppResources.ProvisionalBidStatusUnsuccessful,
                Count = unsuccessfulVehicleCount.Count()
            };

            var status = new List<FacetItemValue>
            {
                validStatus,
                invalidStatus
            };

            // The current filter is passed as its localized label. This is the same string
            // GetBidStatus matches when a selection comes back, so the round trip relies on both
            // using the same AppResources values.
            var selectedStatus = !_appliedStatus.HasValue ? new List<string>() : new List<string> { GetBidStatusValue(_appliedStatus) };

            // Only one facet is offered, with no other applied filters and an empty current facet
            // name. The screen gets the two status facets and the preselected label.
            NavigationService?.OnFilterTapped(new ProvisionalBidsFilterViewModelInput
            {
                SelectedFacetValues = selectedStatus,
                AppliedFilters = new Dictionary<string, List<string>>(),
                CurrentFacet = string.Empty,
                PageTitle = AppResources.FilterByTitle,
                FacetValues = status,
            });
        }

        private void OnUnderstandingProvisionalBidsTapped()
        {
            LogHelpInfoLinkTapped();
            NavigationService.NavigateToUnderstandingProvisionalBids();
        }

        /// <summary>
        /// Maps a status to its localized label. Null or any other status gives an empty string,
        /// which GetBidStatus would turn back into null.
        /// </summary>
        private string GetBidStatusValue(BidStatus? status)
        {
            return status switch
            {
                BidStatus.Active => AppResources.ProvisionalBidStatusActive,
                BidStatus.Unsuccessful => AppResources.ProvisionalBidStatusUnsuccessful,
                _ => string.Empty,
            };
        }

        /// <summary>
        /// Inverse of GetBidStatusValue, found by exact string comparison with the localized
        /// labels. Any other text returns null, which clears the filter.
        /// </summary>
        private BidStatus? GetBidStatus(string status)
        {
            if (status == AppResources.ProvisionalBidStatusActive)
            {
                return BidStatus.Active;
            }

            if (status == AppResources.ProvisionalBidStatusUnsuccessful)
            {
                return BidStatus.Unsuccessful;
            }

            return null;
        }

        private bool CanApplyFilters()
        {
            // Checks the full list, not the displayed one, so the filter can still be opened when
            // the current filter hides every cell.
            return ProvisionalBidVehicleCells.Any();
        }

        #region Logs methods

        private void LogProvisionalBidsViewWillAppear()
        {
            _analyticsLogger.LogState(ProvisionalBidsScreenName, null);
        }

        private void LogApiCallComplete()
        {
            var attributes = new Dictionary<string, string>()
            {
                { VrmNumberKey, _provisionalBidsResults.Vehicles.Count.ToString() },
            };

            _analyticsLogger.LogAction(ApiCallCompleteActionName, attributes, false);
        }

        private void LogMechanicalReportTapped(ProvisionalBidVehicleViewModel provisionalBidVehicleViewModel, string mechReportCombo)
        {
            var attributes = new Dictionary<string, string>()
            {
                { VrmKey, provisionalBidVehicleViewModel.RegistrationNumber },
                { VehicleTypeKey, provisionalBidVehicleViewModel.ProvisionalBidVehicle.VehicleDetails.VehicleType },
                { SaleCodeKey, provisionalBidVehicleViewModel.ProvisionalBidVehicle.SaleInformation.SaleCode },
                { MechReportComboKey, mechReportCombo },
            };

            _analyticsLogger.LogAction(MechanicalReportTappedActionName, attributes, false);
        }

        private void LogConditionReportTapped(ProvisionalBidVehicleViewModel provisionalBidVehicleViewModel, string mechReportCombo)
        {
            var attributes = new Dictionary<string, string>()
            {
                { VrmKey, provisionalBidVehicleViewModel.RegistrationNumber },
                { VehicleTypeKey, provisionalBidVehicleViewModel.ProvisionalBidVehicle.VehicleDetails.VehicleType },
                { SaleCodeKey, provisionalBidVehicleViewModel.ProvisionalBidVehicle.SaleInformation.SaleCode },
                { MechReportComboKey, mechReportCombo },
            };

            _analyticsLogger.LogAction(ConditionReportTappedActionName, attributes, false);
        }

        private void LogInfoIconTapped(ProvisionalBidVehicleViewModel provisionalBidVehicleViewModel)
        {
            var attributes = new Dictionary<string, string>()
            {
                { VrmKey, provisionalBidVehicleViewModel.RegistrationNumber },
                { VehicleTypeKey, provisionalBidVehicleViewModel.ProvisionalBidVehicle.VehicleDetails.VehicleType },
                { SaleCodeKey, provisionalBidVehicleViewModel.ProvisionalBidVehicle.SaleInformation.SaleCode },
            };

            _analyticsLogger.LogAction(InfoModalTappedActionName, attributes, false);
        }

        private void LogHelpInfoLinkTapped()
        {
            var attributes = new Dictionary<string, string>()
            {
                { HelpLinkKey, "understand-provisionals" },
            };

            _analyticsLogger.LogAction(HelpInfoLinkTapped, attributes, false);
        }

        private void LogNoteAction(ProvisionalBidVehicleViewModel provisionalBidVehicleViewModel, string mechReportCombo)
        {
            string noteDetails = null;
            // Active bids log "edit" if the user already has a note and "add" if not. Any other
            // status logs "view". Example: an Unsuccessful bid with a note logs "view".
            if (provisionalBidVehicleViewModel.ProvisionalBidStatus == BidStatus.Active)
            {
                noteDetails = provisionalBidVehicleViewModel.UserHasNote ? "edit" : "add";
            }
            else
            {
                noteDetails = "view";
            }
            var attributes = new Dictionary<string, string>()
            {
                { NoteDetailsKey, noteDetails },
                { MechReportComboKey, mechReportCombo },
            };

            _analyticsLogger.LogAction(NoteActionName, attributes, false);
        }

        /// <summary>
        /// LogError and LogRetry send the same reason text under different action names.
        /// </summary>
        private void LogError()
        {
            var attributes = new Dictionary<string, string>()
            {
                { ErrorReasonKey, "Provisional bids list request" },
            };

            _analyticsLogger.LogAction(ErrorActionName, attributes, false);
        }

        private void LogRetry()
        {
            var attributes = new Dictionary<string, string>()
            {
                { ErrorReasonKey, "Provisional bids list request" },
            };

            _analyticsLogger.LogAction(RetryActionName, attributes, false);
        }

        #endregion

        /// <summary>
        /// The contract the view supplies. It inherits the report and vehicle-note navigation used
        /// by the tap handlers and adds info, filter and help navigation.
        /// </summary>
        public interface INavigationService : IVehicleDetailsReportNavigationService, IVehicleNoteNavigationService
        {
            void OpenProvisionalBidInfo();

            void OnFilterTapped(ProvisionalBidsFilterViewModelInput input);

            void NavigateToUnderstandingProvisionalBids();
        }
    }
}
