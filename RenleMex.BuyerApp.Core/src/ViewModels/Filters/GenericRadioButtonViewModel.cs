/*
 * Base view model for a facet screen where one value is chosen from a list. ViewDidLoad logs the
 * screen and runs FetchFiltersAsync, which builds unselected cells from the subclass's
 * FetchFacetItemsAsync result, preselects the cell matching the input's first selected value, and
 * moves ViewState to Content, NoContent or Error. Taps go through ItemTappedCommand into the
 * private CurrentFacet setter, which keeps one cell selected at a time. Apply sends the selection
 * and a results count to an optional INavigationService, and each step is logged to the injected
 * IAnalyticsLogger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Views;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.Filters
{
    public abstract class GenericRadioButtonViewModel
    {
        const string FacetSubmit = "Facet_submit";
        const string FacetClearAll = "Facet_clear_all";
        const string AllValues = "All_Values";
        private BaseRadioButtonFacetInput _input;
        /// <summary>
        /// Last cell chosen through CurrentFacet; null until a selection is made.
        /// </summary>
        private GenericFacetValueViewModel _currentFacet;
        private IAnalyticsLogger _analyticsLogger;

        public abstract string ScreenType { get; }

        /// <summary>
        /// A method that must be implemented to update the list of filters to the different api values.
        /// </summary>
        /// <returns>A list of FacetItem</returns>
        public abstract Task<IList<FacetItem>> FetchFacetItemsAsync();

        /// <summary>
        /// For example PageTitle "Brand" gives "api-call-complete|Facet_Brand", and ScreenType
        /// "brand" gives "error|brand-facet-values".
        /// </summary>
        private string ApiCallCompleteActionName => $"api-call-complete|Facet_{PageTitle}";
        private string ErrorAction => $"error|{ScreenType}-facet-values";
        private string RetryAction => $"retry|{ScreenType}-facet-values";

        private void LogApiCallComplete()
        {
            _analyticsLogger.LogAction(ApiCallCompleteActionName);
        }

        private void LogError()
        {
            var actionObject = new Dictionary<string, string>
            {
                { "error", $"{ScreenType} facet values request" }
            };

            _analyticsLogger.LogAction(ErrorAction, actionObject);
        }

        private void LogRetry()
        {
            var actionObject = new Dictionary<string, string>
            {
                { "error", $"{ScreenType} facet values request" }
            };

            _analyticsLogger.LogAction(RetryAction, actionObject);
        }

        /// <summary>
        /// Logs Facet_ plus the page title with no payload.
        /// </summary>
        private void LogScreenState()
        {
            string page = $"Facet_{PageTitle}";
            _analyticsLogger.LogState(page);
        }

        //Logging Insights
        private void LogFacetSubmit(string values)
        {
            // The submit payload carries only the All_Values key, holding one value name.
            var actionObject = new Dictionary<string, string>
            {
                { AllValues, values }
            };

            _analyticsLogger.LogAction(FacetSubmit, actionObject);
        }

        private void LogFacetClearAll()
        {
            _analyticsLogger.LogAction(FacetClearAll);
        }

        public ViewState ViewState { get; } = new ViewState();
        /// <summary>
        /// Also creates ItemTappedCommand, which gets the tapped cell as its parameter;
        /// NavigationService must be assigned separately.
        /// </summary>
        public GenericRadioButtonViewModel(IAnalyticsLogger analyticsLogger, BaseRadioButtonFacetInput input)
        {
            _input = input;
            _analyticsLogger = analyticsLogger;

            //Initialise Objects
            FacetValueCells = new SmartObservableCollection<GenericFacetValueViewModel>();
            TryAgainCommand = new RelayCommand(OnTryAgainTapped);
            ApplySelectedFacetCommand = new RelayCommand(OnApplyFacetPressed);
            ClearSelectedFacetCommand = new RelayCommand(ClearSelectedFacet);
            ItemTappedCommand = new RelayCommand<GenericFacetValueViewModel>(OnItemTapped);
        }

        public INavigationService NavigationService { get; set; }

        public string PageTitle => _input.PageTitle;

        //Text
        public string ErrorTitle => AppResources.ErrorViewTitle;
        public string ErrorMessage => AppResources.ErrorViewDetails;
        public string LoadingMessage => AppResources.LoadingFilters;
        public string NoContentTitle => AppResources.NoResultsAfterFilterTitle;
        public string NoContentMessage => AppResources.NoResultsAfterFilterMessage;
        public string RetryButtonText => AppResources.TryAgain;
        public string ClearFacetsButtonText => AppResources.GenericFilterClearAllButton;
        public string ApplyFacetsButtonText => AppResources.GenericFacetValuesApplyButtonText;
        public string FilterByTitle => AppResources.FilterByTitle;

        //Commands
        public RelayCommand TryAgainCommand { get; }
        public RelayCommand ClearSelectedFacetCommand { get; }
        public RelayCommand ApplySelectedFacetCommand { get; }
        public RelayCommand<GenericFacetValueViewModel> ItemTappedCommand { get; }

        public SmartObservableCollection<GenericFacetValueViewModel> FacetValueCells { get; }

        //Properties for setup
        protected BaseRadioButtonFacetInput Input
        {
            get => _input;
        }

        /// <summary>
        /// Keeps one cell selected: setting a cell deselects the previous one, then selects the new
        /// one; setting null only deselects the previous. Setting the same cell again deselects and
        /// reselects it, so it stays selected.
        /// </summary>
        private GenericFacetValueViewModel CurrentFacet
        {
            get => _currentFacet;
            set
            {
                if (_currentFacet != null)
                {
                    _currentFacet.IsSelected = false;
                }

                _currentFacet = value;

                if (_currentFacet != null)
                {
                    _currentFacet.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Logs the screen state and loads the facet values.
        /// </summary>
        public async void ViewDidLoad()
        {
            LogScreenState();
            await FetchFiltersAsync();
        }

        public virtual async Task FetchFiltersAsync()
        {
            // Cells are cleared before loading, so a retry starts from an empty list.
            FacetValueCells.Clear();
            try
            {
                ViewState.CurrentState = ViewState.State.Loading;

                var facets = await FetchFacetItemsAsync();

                // Every cell starts unselected; selection comes only from the step below.
                var convertedFacets = facets.Select(facetValue => new GenericFacetValueViewModel(facetValue.Items[0], false))
                    .ToList();

                //Select first option if we have been given one
                if (_input.SelectedFacetValues.Any())
                {
                    // Picks the cell whose FacetValueName equals the first selected value, so
                    // input [Red, Blue] selects Red and ignores Blue; with no match CurrentFacet
                    // becomes null. It runs before Reset, so cells enter the collection already
                    // marked.
                    CurrentFacet = convertedFacets.FirstOrDefault(it => it.FacetValueName == _input.SelectedFacetValues.First());
                }

                LogApiCallComplete();
                FacetValueCells.Reset(convertedFacets);

                ViewState.CurrentState = convertedFacets.Any() ? ViewState.State.Content : ViewState.State.NoContent;
            }
            catch (OperationCanceledException) { }
            catch (RequestCanceledDueToNoReauthException){}
            catch (ApiException)
            {
                // Only ApiException is logged and shown as Error; the cancellation catches end
                // quietly with ViewState left at Loading.
                LogError();
                ViewState.CurrentState = ViewState.State.Error;
            }

        }

        /// <summary>
        /// Deselects every cell, then logs; CurrentFacet still points at the former choice, so the
        /// next tap deselects it again before selecting the new cell.
        /// </summary>
        private void ClearSelectedFacet()
        {
            foreach (var facet in FacetValueCells.ToList())
            {
                facet.IsSelected = false;
            }
            LogFacetClearAll();
        }

        /// <summary>
        /// Returns the first selected cell's count, or the sum over all cells when none is
        /// selected; counts 5, 3, 2 with the middle one selected give 3, with none give 10.
        /// </summary>
        private int GetResultsCount()
        {
            var selectedValue = FacetValueCells.FirstOrDefault(it => it.IsSelected);
            if(selectedValue == null)
            {
                return FacetValueCells.Sum(it => it.FacetResultsCount);
            }
            return selectedValue.FacetResultsCount;
        }

        /// <summary>
        /// Logs the retry, then reloads through the same path as the first load.
        /// </summary>
        private async void OnTryAgainTapped()
        {
            LogRetry();
            await FetchFiltersAsync();
        }

        /// <summary>
        /// Disabled cells are ignored; tapping the current cell keeps it selected.
        /// </summary>
        private void OnItemTapped(GenericFacetValueViewModel facet)
        {
            if (facet.IsEnabled)
            {
                CurrentFacet = facet;
            }
        }

        /// <summary>
        /// Collects selected cell names in list order but logs CurrentFacet's name, or an empty
        /// string when it is null, then dismisses through NavigationService when set, with the
        /// input's CurrentFacet, the names and GetResultsCount().
        /// </summary>
        private void OnApplyFacetPressed()
        {
            var facets = new List<string>();
            foreach (var facet in FacetValueCells.ToList())
            {
                if (facet.IsSelected)
                {
                    facets.Add(facet.FacetValueName);
                }
            }

            LogFacetSubmit(CurrentFacet?.FacetValueName ?? string.Empty);

            NavigationService?.DismissScreenWithSelection(_input.CurrentFacet, facets, GetResultsCount());
        }

        /// <summary>
        /// Receives the facet name, the chosen value names and the results count when Apply is
        /// pressed.
        /// </summary>
        public interface INavigationService
        {
            void DismissScreenWithSelection(string facetScreenName, List<string> selectedValues, int resultsCount);
        }
    }
}
