/*
 * Drives the claim details screen: header values come straight from an Input built by the caller,
 * and the lower section is filled by fetching the claim's task groups. The constructor creates
 * four empty task groups, each with this view model as its listener, and FetchTasksAsync later
 * updates those groups in place instead of replacing the collection. BottomSectionViewState moves
 * through Loading to Content or Error around the fetch, and the try-again command repeats the
 * fetch after an API error. The fetch also builds the email subject used by OnNavigateToMail, and
 * each user action logs an analytics action carrying the claim reference and claim group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.ViewModels.Claims;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
using RenleMex.BuyerApp.Core.Views;
using RenleMex.BuyerApp.Core.Views.Navigation;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.Claims
{
    public class ClaimDetailsViewModel : ViewModelBase, ClaimTaskGroupViewModel.IClaimTaskGroupViewModelListener
    {
        /// <summary>
        /// These are the analytics state and action names for this screen. The action names pair an
        /// event with the screen name, separated by a pipe.
        /// </summary>
        private const string StateName = "claims:details";
        private const string ApiCallCompleteAction = "api-call-complete|claims_details";
        private const string ErrorAction = "error|claims-details";
        private const string RetryAction = "retry|claims-details";

        private const string EmailAnalyticsKey = "email";
        private const string PhoneAnalyticsKey = "phone";
        private const string ConditionReportAnalyticsKey = "cond_report";
        private const string MechanicalReportAnalyticsKey = "mech_report";

        private Input _input;
        private IClaimsService _claimsService;
        private IAnalyticsLogger _analyticsLogger;
        /// <summary>
        /// Set only after a successful fetch; from then on FetchTasksAsync returns at once, so a
        /// later load or retry does not request again.
        /// </summary>
        private bool _didReceiveTasks;

        /// <summary>
        /// Tracks the loading, content and error state of the task section only; the header values
        /// are always available from Input.
        /// </summary>
        public ViewState BottomSectionViewState { get; } = new ViewState();

        public ClaimDetailsViewModel(
            Input input,
            IClaimsService claimsService,
            IAnalyticsLogger analyticsLogger)
        {
            _input = input;
            _claimsService = claimsService;
            _analyticsLogger = analyticsLogger;
            // Four groups exist from the start so the bound list has fixed slots; FetchTasksAsync
            // later updates slot i from response group i.
            TaskGroups = new SmartObservableCollection<ObservableGroupCollection<ClaimTaskGroupViewModel, ClaimTaskViewModel>>();
            TaskGroups.Add(new ObservableGroupCollection<ClaimTaskGroupViewModel, ClaimTaskViewModel>(new ClaimTaskGroupViewModel(this)));
            TaskGroups.Add(new ObservableGroupCollection<ClaimTaskGroupViewModel, ClaimTaskViewModel>(new ClaimTaskGroupViewModel(this)));
            TaskGroups.Add(new ObservableGroupCollection<ClaimTaskGroupViewModel, ClaimTaskViewModel>(new ClaimTaskGroupViewModel(this)));
            TaskGroups.Add(new ObservableGroupCollection<ClaimTaskGroupViewModel, ClaimTaskViewModel>(new ClaimTaskGroupViewModel(this)));
            // The commands read links from the constructor argument, which is the same object
            // stored in _input, and can execute only when the Href passes IsValidUri.
            MechanicalReportCommand = new RelayCommand(() => OnMechanicalReportTapped(input.MechanicalReportLink), () => input.MechanicalReportLink?.Href?.IsValidUri() == true);
            ConditionReportCommand = new RelayCommand(() => OnConditionReportTapped(input.ConditionReportLink), () => input.ConditionReportLink?.Href?.IsValidUri() == true);
            TryAgainCommand = new RelayCommand(OnRetryTapped);
        }

        public string ClaimDetailsTitle => AppResources.ClaimDetailsTitle;

        /// <summary>
        /// Assigned after construction; while it is null, navigation calls are skipped but the
        /// analytics are still logged.
        /// </summary>
        public INavigationService NavigationService { get; set; }

        public string ClaimType => _input.ClaimType;

        public string ReferenceNumber => _input.ReferenceNumber;

        public string Vrm => _input.Vrm;

        public string SaleDetails => _input.SaleDetails;

        public string MakeAndModelInfo => _input.MakeModelInfo;

        public string VehicleExtraDetails => _input.Description;

        public RelayCommand ConditionReportCommand { get; }

        public RelayCommand MechanicalReportCommand { get; }

        public RelayCommand SeeClaimDetailsCommand { get; }

        public Grade? Grade => _input.Grade;

        public string MileageValue => _input.MileageValue;

        public string MileageWarrantyStatus => _input.MileageWarrantyStatus;

        public string ConditionReportText => Grade?.Label();

        public string GradeValueText => Grade?.Value();

        public string ReportButtonTitle => AppResources.ClaimsReportButtonTitle;

        public bool IsGradeViewVisible => Grade != null;

        public bool ShouldDisplayMissingGrade => Grade.IsUnknown();

        public string MechanicalReportTitle => _input.MechanicalReportLink.GetMechanicalReportTitle();

        public bool ShouldDisplayConditionReportButton => (_input.ConditionReportLink?.Href?.IsValidUri() == true);

        public bool ShouldDisplayMechanicalReportButton => (_input.MechanicalReportLink?.Href?.IsValidUri() == true);

        public SmartObservableCollection<ObservableGroupCollection<ClaimTaskGroupViewModel, ClaimTaskViewModel>> TaskGroups { get; }

        public string ErrorMessage => AppResources.GenericErrorMessage;

        public string RetryButtonText => AppResources.TryAgain;

        public RelayCommand TryAgainCommand { get; }

        /// <summary>
        /// Stays null until a fetch succeeds, so a mail action before then passes a null subject
        /// and body.
        /// </summary>
        private string EmailSubject { get; set; }

        /// <summary>
        /// Logs the screen state before the fetch starts, so the state is recorded even if the
        /// fetch then fails or is cancelled.
        /// </summary>
        public async void ViewDidLoad()
        {
            LogViewDidLoad();
            await FetchTasksAsync();
        }

        private void LogViewDidLoad()
        {
            _analyticsLogger.LogState(StateName);
        }

        private void LogApiCallComplete()
        {
            _analyticsLogger.LogAction(ApiCallCompleteAction, CreateDefaultParameters());
        }

        private void LogError()
        {
            // Error and retry events both add the same fixed error text for the task groups
            // request on top of the default parameters.
            var analyticsParams = CreateDefaultParameters();
            analyticsParams[ "error" ] = "Task groups request";
            _analyticsLogger.LogAction(ErrorAction, analyticsParams);
        }

        private void LogRetry()
        {
            var analyticsParams = CreateDefaultParameters();
            analyticsParams[ "error" ] = "Task groups request";
            _analyticsLogger.LogAction(RetryAction, analyticsParams);
        }

        private void LogMailCta()
        {
            _analyticsLogger.LogAction(EmailAnalyticsKey, CreateDefaultParameters());
        }

        private void LogPhoneCta()
        {
            _analyticsLogger.LogAction(PhoneAnalyticsKey, CreateDefaultParameters());
        }

        private void LogViewConditionReport()
        {
            _analyticsLogger.LogAction(ConditionReportAnalyticsKey, CreateDefaultParameters());
        }

        private void LogViewMechanicalReport()
        {
            _analyticsLogger.LogAction(MechanicalReportAnalyticsKey, CreateDefaultParameters());
        }

        /// <summary>
        /// Uses the raw ReferenceValue, not the formatted ReferenceNumber shown on screen, together
        /// with the claim-group string supplied through Input.
        /// </summary>
        private Dictionary<string, string> CreateDefaultParameters()
        {
            return new Dictionary<string, string>
            {
                ["claim-reference"] = _input.ReferenceValue,
                ["claim-group"] = _input.AnalyticsClaimGroup
            };
        }

        public void OnNavigateToMail(string emailAddress)
        {
            LogMailCta();
            // The body is the subject passed through HttpUtility.UrlPathEncode, so spaces in it
            // arrive as %20 while the subject field keeps them as spaces.
            var bodyString = System.Web.HttpUtility.UrlPathEncode(this.EmailSubject);
            NavigationService?.NavigateToEmail(emailAddress, this.EmailSubject, bodyString);
        }

        public void OnNavigateToPhone(string phoneNumber)
        {
            LogPhoneCta();
            NavigationService?.NavigateToPhone(phoneNumber);
        }

        /// <summary>
        /// Expanding a group first collapses every group and then flips the selected one, so this
        /// path leaves at most one group expanded; tapping an already expanded group just collapses
        /// it. For example, with group 2 open, tapping group 3 closes 2 and opens 3, and tapping 3
        /// again closes it.
        /// </summary>
        public void OnExpandCollapse(ClaimTaskGroupViewModel selectedViewModel)
        {
            if (!selectedViewModel.IsExpanded)
            {
                foreach (var group in TaskGroups)
                {
                    group.Key.IsExpanded = false;
                }
            }

            selectedViewModel.IsExpanded = !selectedViewModel.IsExpanded;
        }

        /// <summary>
        /// The caller prepares these values before the screen is shown. ClaimId drives the fetch,
        /// ReferenceNumber is display text, and ReferenceValue feeds analytics and the email
        /// subject.
        /// </summary>
        public class Input
        {
            public String ClaimId { get; set; }

            public string ClaimType { get; set; }

            public string ReferenceNumber { get; set; }

            public string ReferenceValue { get; set; }

            public string Vrm { get; set; }

            public string SaleDetails { get; set; }

            public string MakeModelInfo { get; set; }

            public string Description { get; set; }

            public string MileageValue { get; set; }

            public Grade? Grade { get; set; }

            public string MileageWarrantyStatus { get; set; }

            public ReportLink MechanicalReportLink { get; set; }

            public ReportLink ConditionReportLink { get; set; }

            public string AnalyticsClaimGroup { get; set; }
        }

        public virtual async Task FetchTasksAsync()
        {
            try
            {
                // Returns before touching the view state, so a call after a successful fetch
                // leaves Content showing.
                if (_didReceiveTasks)
                {
                    return;
                }
                // Loading is set before the await, so a retry replaces the error view while the
                // request runs.
                BottomSectionViewState.CurrentState = ViewState.State.Loading;

                var claimTasksResponse = await _claimsService.FetchTasksForClaimAsync(_input.ClaimId);

                // ThreadId is read with ?., so a response without Claim puts an empty value into
                // the formatted subject.
                this.EmailSubject = String.Format(AppResources.ClaimsSubjectField, _input.ReferenceValue, claimTasksResponse.Claim?.ThreadId);

                LogApiCallComplete();

                // The last group with at least one task is the one marked expandable. If no group
                // has tasks, expandableGroup is null and every group gets false.
                var expandableGroup = claimTasksResponse.TaskGroups.LastOrDefault(group => group.Tasks?.Any() == true);

                // Response group i updates the preallocated group at index i, so the response can
                // hold at most the four groups made in the constructor. Slots beyond the
                // response's count keep whatever they held before.
                for (int i = 0; i < claimTasksResponse.TaskGroups.Count; i++)
                {
                    TaskGroups[ i ].Key.UpdateTaskGroup(claimTasksResponse.TaskGroups[ i ], expandableGroup == claimTasksResponse.TaskGroups[ i ]);
                }

                // The success flag is set only after the state becomes Content, so an exception in
                // the loop above leaves it false.
                BottomSectionViewState.CurrentState = ViewState.State.Content;
                _didReceiveTasks = true;
            }
            catch (OperationCanceledException)
            {
            }
            catch (RenleMex.ApiClient.RequestCanceledDueToNoReauthException)
            {
            }
            catch (RenleMex.ApiClient.ApiException)
            {
                // The two cancellation catches above leave the state as Loading. An API failure
                // instead shows the error view and leaves _didReceiveTasks false, so
                // TryAgainCommand fetches again.
                LogError();
                BottomSectionViewState.CurrentState = ViewState.State.Error;
            }
        }

        private void OnConditionReportTapped(ReportLink reportLink)
        {
            LogViewConditionReport();
            // Builds the Uri from Href, which this command's canExecute has checked with
            // IsValidUri.
            NavigationService?.NavigateToReport(new VehicleDetailsReportViewInput(new Uri(reportLink.Href)));
        }

        private void OnMechanicalReportTapped(ReportLink reportLink)
        {
            LogViewMechanicalReport();
            NavigationService?.NavigateToReport(new VehicleDetailsReportViewInput(new Uri(reportLink.Href)));
        }

        private async void OnRetryTapped()
        {
            // Logs the retry before fetching; since _didReceiveTasks is still false after an API
            // error, the fetch runs again.
            LogRetry();
            await FetchTasksAsync();
        }

        /// <summary>
        /// Extends the report navigation the view must provide with phone and email actions, used
        /// by the contact callbacks above.
        /// </summary>
        public interface INavigationService : IVehicleDetailsReportNavigationService
        {
            void NavigateToPhone(string phoneNumber);
            void NavigateToEmail(string emailAddress, string subject, string body);
        }
    }
}
