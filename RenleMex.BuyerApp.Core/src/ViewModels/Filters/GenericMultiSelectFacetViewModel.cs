/*
 * Base view model for a facet screen where several values can be picked at once. ViewDidLoad logs
 * the screen and calls FetchFiltersAsync, which gets FacetItems from the subclass through
 * FetchFacetItemsAsync, turns each into a selectable cell, and moves ViewState from Loading to
 * Content, NoContent or Error. The three commands retry the load, clear every selection, or hand
 * the chosen value names and a results count to an optional INavigationService. Each step also
 * reports to the injected IAnalyticsLogger.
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
    public abstract class GenericMultiSelectFacetViewModel
    {
        /// <summary>
        /// Analytics action names and payload keys used by the logging helpers below.
        /// </summary>
        const string FacetSubmit = "Facet_submit";
        const string FacetClearAll = "Facet_clear_all";
        const string AllValues = "All_Values";
        const string SearchSection = "search_section";

        private IAnalyticsLogger _analyticsLogger;

        //Values injected through the navigation system
        private BaseMultiselectFacetInput _input;

        public abstract string ScreenType { get; }

        /// <summary>
        /// A method that must be implemented to update the list of filters to the different api values.
        /// </summary>
        /// <returns>A list of FacetItem</returns>
        public abstract Task<IList<FacetItem>> FetchFacetItemsAsync();

        /// <summary>
        /// Built per screen; for example ScreenType "brand" gives "error|brand-facet-values", and
        /// PageTitle "Brand" gives "api-call-complete|Facet_Brand".
        /// </summary>
        private string ErrorAction => $"error|{ScreenType}-facet-values";
        private string RetryAction => $"retry|{ScreenType}-facet-values";
        private string ApiCallCompleteActionName => $"api-call-complete|Facet_{PageTitle}";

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
        /// Logs the page as Facet_ plus the page title, tagged with ScreenType under
        /// search_section.
        /// </summary>
        private void LogScreenState()
        {
            string page = $"Facet_{PageTitle}";
            var payload = new Dictionary<string, string>
            {
                {SearchSection, ScreenType}
            };

            _analyticsLogger.LogState(page, payload);
        }

        //Logging Insights
        private void LogFacetSubmit(string values)
        {
            var actionObject = new Dictionary<string, string>
            {
                { AllValues, values },
                { SearchSection, ScreenType }
            };

            _analyticsLogger.LogAction(FacetSubmit, actionObject);
        }

        private void LogFacetClearAll()
        {
            _analyticsLogger.LogAction(FacetClearAll);
        }

        public ViewState ViewState { get; } = new ViewState();

        /// <summary>
        /// Creates the cell collection and the commands; NavigationService is not set here and must
        /// be assigned separately for Apply to dismiss the screen.
        /// </summary>
        public GenericMultiSelectFacetViewModel(IAnalyticsLogger analyticsLogger, BaseMultiselectFacetInput input)
        {
            _analyticsLogger = analyticsLogger;
            _input = input;

            //Initialise Objects
            FacetValueCells = new SmartObservableCollection<GenericFacetValueViewModel>();
            TryAgainCommand = new RelayCommand(OnTryAgainTapped);
            ApplySelectedFacetsCommand = new RelayCommand(OnApplyFacetsPressed);
            ClearSelectedFacetsCommand = new RelayCommand(ClearSelectedFacets);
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

        //Commands
        public RelayCommand TryAgainCommand {  get; }
        public RelayCommand ClearSelectedFacetsCommand { get; }
        public RelayCommand ApplySelectedFacetsCommand { get; }

        public SmartObservableCollection<GenericFacetValueViewModel> FacetValueCells { get; }

        //Properties for setup
        protected BaseMultiselectFacetInput Input
        {
            // Read-only access to the injected input for derived classes.
            get => _input;
        }

        /// <summary>
        /// Logs the screen state and loads the facet values.
        /// </summary>
        public async void ViewDidLoad()
        {
            // The state is logged before the fetch, so it is recorded even when the load ends in
            // Error.
            LogScreenState();
            await FetchFiltersAsync();
        }


        /// <summary>
        /// Fetch the facet values and convert them into selectable cells
        /// </summary>
        public virtual async Task FetchFiltersAsync()
        {
            // Clearing happens before the try, so a retry first empties the list, and Loading
            // shows while the subclass fetch runs.
            FacetValueCells.Clear();
            try
            {
                ViewState.CurrentState = ViewState.State.Loading;

                var facets = await FetchFacetItemsAsync();

                // Each FacetItem becomes one cell built from its first Items entry, preselected
                // when SelectedFacetValues contains the item's Key; Keys a, b, c with [b] selected
                // give unselected, selected, unselected.
                var convertedFacets = facets.Select(facetValue => new GenericFacetValueViewModel(facetValue.Items[0], _input.SelectedFacetValues.Contains(facetValue.Key)))
                                            .ToList();

                LogApiCallComplete();
                FacetValueCells.Reset(convertedFacets);
                ViewState.CurrentState = convertedFacets.Any() ? ViewState.State.Content : ViewState.State.NoContent;
            }
            catch (OperationCanceledException) { }
            catch (RequestCanceledDueToNoReauthException){}
            catch (ApiException)
            {
                // Only ApiException is logged and shown as Error; the two cancellation catches
                // above end quietly with ViewState left at Loading, and any other exception goes
                // to the caller.
                LogError();
                ViewState.CurrentState = ViewState.State.Error;
            }

        }

        /// <summary>
        /// Sums FacetResultsCount over the selected cells, or over all cells when none is selected;
        /// counts 5, 3, 2 with the first and last selected give 7, with none selected give 10.
        /// </summary>
        private int GetResultsCount()
        {
            var selectedValues = FacetValueCells.Where(it => it.IsSelected);
            if(!selectedValues.Any())
            {
                return FacetValueCells.Sum(it => it.FacetResultsCount);
            }
            return selectedValues.Sum(it => it.FacetResultsCount);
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
        /// Collects selected names in list order and logs them joined by commas, e.g. "Red,Blue";
        /// dismissal with the input's CurrentFacet, the names and GetResultsCount() happens only
        /// when NavigationService is set. An empty selection sends an empty list with the total of
        /// all counts.
        /// </summary>
        private void OnApplyFacetsPressed()
        {
            var facets = new List<string>();
            foreach (var facet in FacetValueCells.ToList())
            {
                if (facet.IsSelected)
                {
                    facets.Add(facet.FacetValueName);
                }
            }

            var logString = string.Join(",", facets);
            LogFacetSubmit(logString);

            NavigationService?.DismissScreenWithSelection(_input.CurrentFacet, facets, GetResultsCount());
        }

        /// <summary>
        /// Logs first, then deselects each cell on a snapshot of the collection; the screen stays
        /// open.
        /// </summary>
        private void ClearSelectedFacets()
        {
            LogFacetClearAll();
            foreach (var facet in FacetValueCells.ToList())
            {
                facet.IsSelected = false;
            }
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
