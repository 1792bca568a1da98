/*
 * Drives the paged claims list. FetchClaimsAsync loads the first page with the currently applied
 * filters, replaces the cells and moves the view state to content, no content or error.
 * FetchNextPageAsync then appends further pages, starting from the last stored results. Both share
 * _claimsResults and the in-progress flags, so a page request is refused while a first-page load
 * runs. Applied filters, the filter screen and the error button all lead back into
 * FetchClaimsAsync. Cell taps become navigation requests, and analytics record page state,
 * completed calls, errors and retries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using RenleMex.ApiClient;
using RenleMex.ApiClient.Data;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Configuration;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.ViewModels.Filters;
using RenleMex.BuyerApp.Core.Views;
using RenleMex.BuyerApp.Core.Views.Navigation;

namespace RenleMex.BuyerApp.Core.ViewModels.Claims
{
    public class ClaimsViewModel : ViewModelBase, ClaimCellViewModel.IClaimCellViewModelListener, FilterChipsViewModel.IFilterChipsViewModelListener
    {
        #region --- Analytics ---

        const string StateName = "claims";
        const string ApiCallCompleteAction = "api-call-complete";
        const string ErrorAction = "error|claims-list";
        const string RetryAction = "retry|claims-list";
        const string AllFacets = "all_facets";
        const string NumberOfVrms = "number-of-vrms";

        void LogState()
        {
            _analyticsLogger.LogState(StateName, null);
        }

        /// <summary>
        /// NumberOfVrms is read from the latest _claimsResults, so this must run only after a first
        /// page has been stored.
        /// </summary>
        void LogApiCallComplete(string appliedFilters)
        {
            var parameters = new Dictionary<string, string>
            {
                [NumberOfVrms] = $"{_claimsResults.TotalResultCount}",
                [AllFacets] = appliedFilters
            };
            _analyticsLogger.LogAction(ApiCallCompleteAction, parameters, false);
        }

        void LogError(string error)
        {
            var parameters = new Dictionary<string, string> { ["error"] = error };
            _analyticsLogger.LogAction(ErrorAction, parameters, false);
        }

        void LogRetry(string error)
        {
            var parameters = new Dictionary<string, string> { ["error"] = error };
            _analyticsLogger.LogAction(RetryAction, parameters, false);
        }

        #endregion

        readonly IClaimsService _claimsService;
        readonly IAppConfiguration _appConfiguration;
        readonly IAnalyticsLogger _analyticsLogger;
        /// <summary>
        /// Belongs to the current first-page request and is replaced on every FetchClaimsAsync. The
        /// pagination source below is replaced on every page request.
        /// </summary>
        CancellationTokenSource _cancellationTokenSource;
        CancellationTokenSource _paginationRequestCancellationToken;
        string _claimsNumberText;
        int _claimsNumberValue;
        IGuidContainer _sessionIdContainer;
        ClaimsResults _claimsResults;
        bool _isFirstPageRequestInProgress;
        bool _isNextPageRequestInProgress;
        bool _hasPaginationError;
        bool _hasCasError;
        /// <summary>
        /// -1 marks the overall count as not yet known. The first successful fetch fills it in,
        /// unless SetupWithState has already supplied a count other than -1.
        /// </summary>
        int _totalCount = -1;
        /// <summary>
        /// Handed to FilterChipsViewModel as per-key priorities: ClaimStatus 0, ClaimType 1.
        /// </summary>
        Dictionary<string, int> _chipOrderPriorityDictionary = new Dictionary<string, int>
        {
            ["ClaimStatus"] = 0,
            ["ClaimType"] = 1
        };

        public ClaimsViewModel(IClaimsService claimsService, IGuidContainer guidContainer, IAppConfiguration appConfiguration, IAnalyticsLogger analyticsLogger)
        {
            _appConfiguration = appConfiguration;
            _claimsService = claimsService;
            _sessionIdContainer = guidContainer;
            _analyticsLogger = analyticsLogger;
            ClaimCells = new SmartObservableCollection<ClaimCellViewModel>();
            FilterChipCellsViewModel = new FilterChipsViewModel(_analyticsLogger, _chipOrderPriorityDictionary, this);
            ViewState = new ViewState();
            // Availability follows CanApplyFilters and is re-evaluated whenever CurrentViewState
            // is assigned.
            FilterTappedCommand = new RelayCommand(NavigateToFilterClaims, () => CanApplyFilters);
            ErrorButtonTappedCommand = new RelayCommand(OnErrorButtonTapped);
            RetryLoadingPageCommand = new RelayCommand(async () => await FetchNextPageAsync());
        }

        public INavigationService NavigationService { get; set; }

        #region --- UI Bindable Properties ---

        public ViewState ViewState { get; }

        public string Title => AppResources.ClaimsPageTitle;

        public string LoadingText => AppResources.ClaimsLoadingText;

        /// <summary>
        /// Both no-content strings depend on the applied filters, so OnFiltersApplied raises their
        /// change explicitly.
        /// </summary>
        public string NoContentTitle => FilterChipCellsViewModel.HasAppliedFilters ? AppResources.NoResultsAfterFilterTitle : AppResources.ClaimsNoContentTitle;

        public string NoContentText => FilterChipCellsViewModel.HasAppliedFilters ? AppResources.NoResultsAfterFilterMessage : AppResources.ClaimsNoContentText;

        public string CasErrorTitle => AppResources.CasErrorTitle;

        public string CasErrorMessage => AppResources.CasErrorMessage;

        public string CasErrorEmail => AppResources.CasErrorEmail;

        public string DefaultErrorTitle => AppResources.GenericErrorTitle;

        public string DefaultErrorMessage => AppResources.ClaimsGenericErrorText;

        public string ContactLinkPlaceholder => AppResources.ClaimsSupportLinkPlaceholder;

        public string ContactLinkUrl => _appConfiguration.ContactUsLink;

        public string RetryButtonTitle => AppResources.TryAgain;

        public string FilterButtonText => AppResources.ClaimFilterButtonTitle;

        public SmartObservableCollection<ClaimCellViewModel> ClaimCells { get; }

        public FilterChipsViewModel FilterChipCellsViewModel { get; }

        public RelayCommand FilterTappedCommand { get; }

        public RelayCommand ErrorButtonTappedCommand { get; }

        public RelayCommand RetryLoadingPageCommand { get; }

        public bool ShouldDisplayCasErrorView
        {
            get => _hasCasError;
            private set => Set(ref _hasCasError, value);
        }

        /// <summary>
        /// False until a first page has been stored. It becomes true once the latest results carry
        /// no next-page link.
        /// </summary>
        public bool HasLoadedAllClaims => _claimsResults != null && !ClaimsExtensions.HasNextPageLink(_claimsResults);

        public bool HasPaginationError
        {
            get => _hasPaginationError;
            private set => Set(ref _hasPaginationError, value);
        }

        public string ClaimsNumberText
        {
            get => _claimsNumberText;
            private set => Set(ref _claimsNumberText, value);
        }

        public int ClaimsNumberValue
        {
            get => _claimsNumberValue;
            private set => Set(ref _claimsNumberValue, value);
        }

        public string FooterLoadingLabelText => AppResources.LoadingMoreFooterText;

        public string FooterErrorLabelText => AppResources.GenericErrorMessage;

        public string FooterRetryLabelText => AppResources.TryAgain;

        #endregion

        /// <summary>
        /// Every state change should go through this setter, because CanApplyFilters depends on
        /// ViewState.HasContent and the filter command must be told to re-check.
        /// </summary>
        ViewState.State CurrentViewState
        {
            get => ViewState.CurrentState;
            set
            {
                ViewState.CurrentState = value;
                FilterTappedCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Keeps the filter screen reachable when a filtered query returns nothing, so the filters
        /// can still be changed.
        /// </summary>
        bool CanApplyFilters => ViewState.HasContent || FilterChipCellsViewModel.HasAppliedFilters;

        #region --- State ---

        /// <summary>
        /// Restores chips and the overall count only. No fetch is started here.
        /// </summary>
        public void SetupWithState(GenericSortFilterState state)
        {
            FilterChipCellsViewModel.SetAppliedFilters(state.AppliedFilters);
            _totalCount = state.VehicleCount;
        }

        /// <summary>
        /// The as cast gives null AppliedFilters when the chips hold a dictionary of another
        /// concrete type.
        /// </summary>
        public GenericSortFilterState GetCurrentState()
        {
            return new GenericSortFilterState
            {
                AppliedFilters = FilterChipCellsViewModel.AppliedFilters as Dictionary<string, List<string>>,
                VehicleCount = _totalCount
            };
        }

        #endregion

        #region --- Lifecycle ---

        public async void OnFiltersUpdated()
        {
            await FetchClaimsAsync();
        }

        public async void ViewDidLoad()
        {
            LogState();
            await FetchClaimsAsync();
        }

        /// <summary>
        /// Cancelling ends either request with OperationCanceledException, which the fetch methods
        /// swallow. The view state stays at whatever was last set, for example Loading.
        /// </summary>
        public void ViewDidDisappear()
        {
            _cancellationTokenSource?.Cancel();
            _paginationRequestCancellationToken?.Cancel();
        }

        #endregion

        #region --- Listeners ---

        public void OnFiltersDismissed()
        {
            LogState();
        }

        /// <summary>
        /// The no-content texts are refreshed before fetching, so an empty result immediately shows
        /// the filter-specific wording.
        /// </summary>
        public async void OnFiltersApplied(Dictionary<string, List<string>> filters)
        {
            LogState();
            FilterChipCellsViewModel.SetAppliedFilters(filters);
            RaisePropertyChanged(nameof(NoContentTitle));
            RaisePropertyChanged(nameof(NoContentText));
            await FetchClaimsAsync();
        }

        /// <summary>
        /// Copies the cell's display data into the details input. The claim id and reference value
        /// come from the cell's Case key and number.
        /// </summary>
        public void OnSeeDetailsTapped(ClaimCellViewModel claimCell, string analyticsClaimGroup)
        {
            var input = new ClaimDetailsViewModel.Input
            {
                ClaimId = claimCell.ClaimItem.Case.Key,
                ClaimType = claimCell.ClaimType,
                ReferenceNumber = claimCell.ReferenceNumber,
                ReferenceValue = claimCell.ClaimItem.Case.Number,
                Vrm = claimCell.Vrm,
                SaleDetails = claimCell.SaleDetails,
                MakeModelInfo = claimCell.MakeAndModelInfo,
                Description = claimCell.VehicleExtraDetails,
                MileageValue = claimCell.MileageValue,
                MileageWarrantyStatus = claimCell.MileageWarrantyStatus,
                Grade = claimCell.Grade,
                MechanicalReportLink = claimCell.MechanicalReportLink,
                ConditionReportLink = claimCell.ConditionReportLink,
                AnalyticsClaimGroup = analyticsClaimGroup
            };
            NavigationService?.NavigateToClaimDetails(input);
        }

        /// <summary>
        /// The link's Href is turned into a Uri as given and opened as a report.
        /// </summary>
        public void OnMechanicalReportTapped(Link link)
        {
            NavigationService?.NavigateToReport(new VehicleDetailsReportViewInput(new Uri(link.Href)));
        }

        public void OnConditionReportTapped(Link link)
        {
            NavigationService?.NavigateToReport(new VehicleDetailsReportViewInput(new Uri(link.Href)));
        }

        public async void OnListScrolledToBottom()
        {
            await FetchNextPageAsync();
        }

        #endregion

        #region --- Requests ---

        /// <summary>
        /// The order matters. The view enters Loading, then the pending page and first-page
        /// requests are cancelled, then a fresh source is made and the cells are cleared. A page
        /// request that honours its token therefore ends before it can append to the list being
        /// replaced.
        /// </summary>
        public virtual async Task FetchClaimsAsync()
        {
            CurrentViewState = ViewState.State.Loading;
            _paginationRequestCancellationToken?.Cancel();
            _cancellationTokenSource?.Cancel();
            _cancellationTokenSource = new CancellationTokenSource();
            ClaimCells.Clear();

            try
            {
                // While set, this flag makes FetchNextPageAsync return at once. The finally block
                // clears it on every exit path.
                _isFirstPageRequestInProgress = true;
                _claimsResults = await _claimsService.FetchClaimsListAsync(_sessionIdContainer.CurrentGuid, FilterChipCellsViewModel.AppliedFilters as Dictionary<string, List<string>>, _cancellationTokenSource.Token);
                var claimCells = _claimsResults.Claims.Select(claim => new ClaimCellViewModel(claim, this, _analyticsLogger)).ToList();

                // Only the first known count is kept. For example, an unfiltered load of 37 sets
                // _totalCount to 37. A later filtered load of 5 leaves it at 37 while
                // ClaimsNumberValue becomes 5.
                if (_totalCount == -1)
                {
                    _totalCount = _claimsResults.TotalResultCount;
                }

                ClaimsNumberValue = _claimsResults.TotalResultCount;
                // A count of 1 uses the singular text. Any other count, including 0 or 12, is
                // formatted into the plural text.
                ClaimsNumberText = ClaimsNumberValue == 1 ? AppResources.ClaimsNumberTextSingular : string.Format(AppResources.ClaimsNumberTextPlural, ClaimsNumberValue);
                ClaimCells.Reset(claimCells);
                RaisePropertyChanged(nameof(HasLoadedAllClaims));

                var appliedFilters = FilterChipCellsViewModel.AppliedFilters;
                // Null applied filters are logged as a null facets value instead of being
                // computed.
                LogApiCallComplete(appliedFilters == null ? null : ClaimsExtensions.ComputeAppliedFilters(appliedFilters));

                CurrentViewState = _claimsResults.Claims.Any() ? ViewState.State.Content : ViewState.State.NoContent;
            }
            catch (RequestCanceledDueToNoReauthException)
            {
            }
            catch (ApiException)
            {
                // A general API failure shows the generic error, and clearing the CAS flag makes
                // the error button retry instead of opening email.
                LogError("Claims list request");
                ShouldDisplayCasErrorView = false;
                CurrentViewState = ViewState.State.Error;
            }
            catch (RalteMexService.CasAccountException)
            {
                // A CAS account failure switches the error view and its button to the email path.
                LogError("Cas account number");
                ShouldDisplayCasErrorView = true;
                CurrentViewState = ViewState.State.Error;
            }
            catch (OperationCanceledException)
            {
            }
            finally
            {
                // Cancellation and reauth exits leave the view state untouched, but the flag is
                // still cleared so pagination can resume.
                _isFirstPageRequestInProgress = false;
            }
        }

        /// <summary>
        /// Returns without a request while the first page is loading, while another page is
        /// loading, or once the last page has been reached.
        /// </summary>
        public virtual async Task FetchNextPageAsync()
        {
            if (_isFirstPageRequestInProgress || _isNextPageRequestInProgress || HasLoadedAllClaims)
            {
                return;
            }

            _isNextPageRequestInProgress = true;
            // Cleared before each attempt, so a retry hides the footer error until the request
            // fails again.
            HasPaginationError = false;

            try
            {
                _paginationRequestCancellationToken = new CancellationTokenSource();
                // The next page is requested from the previous results, and overwriting
                // _claimsResults makes the following call continue from this page.
                _claimsResults = await _claimsService.FetchClaimsListNextPageAsync(_claimsResults, _paginationRequestCancellationToken.Token);
                var claimCells = _claimsResults.Claims.Select(item => new ClaimCellViewModel(item, this, _analyticsLogger)).ToList();
                // Appends to the existing cells instead of replacing them.
                ClaimCells.AddRangeWithResetEvent(claimCells);
                RaisePropertyChanged(nameof(HasLoadedAllClaims));
            }
            catch (RequestCanceledDueToNoReauthException)
            {
            }
            catch (OperationCanceledException)
            {
            }
            catch (ApiException)
            {
                // Only API failures show the footer retry. RetryLoadingPageCommand comes back into
                // this method.
                HasPaginationError = true;
            }
            finally
            {
                _isNextPageRequestInProgress = false;
            }
        }

        #endregion

        /// <summary>
        /// The CAS error path opens email instead of retrying, because refetching would meet the
        /// same account error. Any other error refetches the first page.
        /// </summary>
        async void OnErrorButtonTapped()
        {
            if (ShouldDisplayCasErrorView)
            {
                LogRetry("Cas account number");
                NavigationService?.NavigateToEmail();
            }
            else
            {
                LogRetry("Claims list request");
                await FetchClaimsAsync();
            }
        }

        void NavigateToFilterClaims()
        {
            // The dictionary is copied before being handed to the filter screen, but the value
            // lists inside are shared with the chips.
            var appliedFilters = FilterChipCellsViewModel.AppliedFilters != null
                ? new Dictionary<string, List<string>>(FilterChipCellsViewModel.AppliedFilters as Dictionary<string, List<string>>)
                : new Dictionary<string, List<string>>();

            // InitialCount is the current filtered count, and TotalCount is the first known
            // overall count.
            NavigationService?.NavigateToFilters(new ClaimFiltersViewModel.ClaimFiltersInput
            {
                SessionId = _sessionIdContainer.CurrentGuid,
                AppliedFilters = appliedFilters,
                InitialCount = ClaimsNumberValue,
                TotalCount = _totalCount
            });
        }

        public interface INavigationService : IVehicleDetailsReportNavigationService
        {
            void NavigateToEmail();
            void NavigateToClaimDetails(ClaimDetailsViewModel.Input input);
            void NavigateToFilters(ClaimFiltersViewModel.ClaimFiltersInput filtersInput);
        }
    }
}
