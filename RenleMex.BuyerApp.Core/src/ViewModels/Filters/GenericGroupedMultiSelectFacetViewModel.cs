/*
 * Base view model for a screen that lists facet values in groups for multi-selection. A subclass
 * supplies the data through FetchFacetItemsAsync and a ScreenType for analytics. ViewDidLoad or
 * the retry command loads the data, builds one group per facet item with values preselected from
 * the input, and moves ViewState through loading, content, no-content or error. Applying collects
 * the selected names and passes them with a results count to NavigationService; clearing unselects
 * every value. User actions and load results are also logged through the analytics logger.
 */
using System;
using RenleMex.ApiClient;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;


using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Views;

namespace RenleMex.BuyerApp.Core.ViewModels.Filters
{
    public abstract class GenericGroupedMultiSelectFacetViewModel
    {
        private const string FacetSubmit = "Facet_submit";
        private const string FacetClearAll = "Facet_clear_all";
        private const string AllValues = "All_Values";
        private const string SearchSection = "search_section";
        
        private IAnalyticsLogger _analyticsLogger;
        /// <summary>
        /// Carries the facet name, title and preselected values; it is read while building cells
        /// and when applying.
        /// </summary>
        private BaseGroupedMultiselectFacetInput _input;

        #region Protected 

        /// <summary>
        /// Subclass hooks: ScreenType names the screen in analytics strings, and
        /// FetchFacetItemsAsync returns the groups to show; an ApiException from it becomes the
        /// error state.
        /// </summary>
        public abstract string ScreenType { get; }

        public abstract Task<IList<FacetItem>> FetchFacetItemsAsync();

        #endregion
        
        #region Public
        
        /// <summary>
        /// CurrentState is set to Loading, then to Content, NoContent or Error, by
        /// FetchFiltersAsync.
        /// </summary>
        public ViewState ViewState { get; } = new ViewState();
        
        public interface INavigationService
        {
            /// <summary>
            /// Receives the input's CurrentFacet, the selected value names in display order and the
            /// count from GetResultsCount.
            /// </summary>
            void DismissScreenWithSelection(string filterName, List<string> values, int count);
        }
        
        
        public GenericGroupedMultiSelectFacetViewModel(IAnalyticsLogger analyticsLogger, BaseGroupedMultiselectFacetInput input)
        {
            _analyticsLogger = analyticsLogger;
            _input = input;
            
            FacetValueCells = new SmartObservableCollection<ObservableGroupCollection<GenericFacetGroupViewModel, GenericFacetValueViewModel>>();
            TryAgainCommand = new RelayCommand(OnTryAgainTapped);
            ApplySelectedFacetsCommand = new RelayCommand(OnApplyFacetsPressed);
            ClearSelectedFacetsCommand = new RelayCommand(ClearSelectedFacets);
        }
        
        // ReSharper disable once MemberCanBeProtected.Global
        public INavigationService NavigationService { get; set; }
        
         // ReSharper disable once UnusedMember.Global
        public string PageTitle => _input.PageTitle;

        // ReSharper disable once UnusedMember.Global
        public string ErrorTitle => AppResources.ErrorViewTitle;

         // ReSharper disable once UnusedMember.Global
        public string ErrorMessage => AppResources.ErrorViewDetails;

         // ReSharper disable once UnusedMember.Global
        public string LoadingMessage => AppResources.LoadingFilters;

         // ReSharper disable once UnusedMember.Global
        public string NoContentTitle => AppResources.NoResultsAfterFilterTitle;

         // ReSharper disable once UnusedMember.Global
        public string NoContentMessage => AppResources.NoResultsAfterFilterMessage;

         // ReSharper disable once UnusedMember.Global
        public string RetryButtonText => AppResources.TryAgain;
        
         // ReSharper disable once UnusedMember.Global
        public RelayCommand TryAgainCommand { get; }
        
         // ReSharper disable once UnusedMember.Global
        public string ClearFacetsButtonText => AppResources.GenericFilterClearAllButton;

         // ReSharper disable once UnusedMember.Global
        public string ApplyFacetsButtonText => AppResources.GenericFacetValuesApplyButtonText;

        public RelayCommand ClearSelectedFacetsCommand { get; }

        public RelayCommand ApplySelectedFacetsCommand { get; }

        /// <summary>
        /// One observable group per facet item, each holding its value rows.
        /// </summary>
        public SmartObservableCollection<ObservableGroupCollection<GenericFacetGroupViewModel, GenericFacetValueViewModel>> FacetValueCells { get; }

        /// <summary>
        /// Exposes the input to subclasses.
        /// </summary>
        protected BaseGroupedMultiselectFacetInput Input => _input;
        #endregion


        #region Analytics

        private string ApiCallCompleteActionName => $"api-call-complete|Facet_{PageTitle}"; //Facet_Car Make
        private string ErrorAction => $"error|{ScreenType}-facet-values";
        private string RetryAction => $"retry|{ScreenType}-facet-values";

        private void LogApiCallComplete()
        {
            _analyticsLogger.LogAction(ApiCallCompleteActionName);
        }
        private void LogError()
        {
            var options = new Dictionary<string, string>()
                          {
                              {"error", ScreenType + " facet values request"}
                          };

            _analyticsLogger.LogAction(ErrorAction, options);
        }

        private void LogRetry()
        {
            var options = new Dictionary<string, string>()
                          {
                              {"error", ScreenType + " facet values request"}
                          };

            _analyticsLogger.LogAction(RetryAction, options);
        }

        private void LogScreenState()
        {
            // The screen name is Facet_ plus the page title, with the screen type as the
            // search_section dimension.
            var screenName = $"Facet_{PageTitle}";
            var dimensions = new Dictionary<string, string>
                                    {{ SearchSection, ScreenType}};

            _analyticsLogger.LogState(screenName, dimensions);
        }

        private void LogFacetSubmit(string value)
        {
            var options = new Dictionary<string, string>
                          {
                              { AllValues, value }, // value: This is the label of the exact value which was submitted. It is a comma-delimited list, for example Chrysler, Ford, BMW
                              { SearchSection, ScreenType } // Section in which this is displayed
                          };

            _analyticsLogger.LogAction(FacetSubmit, options);
        }

        private void LogFacetClearAll()
        {
            _analyticsLogger.LogAction(FacetClearAll);
        }

        #endregion

        /// <summary>
        /// Being async void, this returns to the caller at the first await; the screen state is
        /// logged before the fetch starts.
        /// </summary>
        public async void ViewDidLoad()
        {
            LogScreenState();
            await FetchFiltersAsync();
        }

        public virtual async Task FetchFiltersAsync()
        {
            // Cells are emptied before the new request, so old groups are not shown while loading
            // or after an error.
            FacetValueCells.Clear();

            try
            {
                ViewState.CurrentState = ViewState.State.Loading;

                var facetDictionary = (await FetchFacetItemsAsync()).Select(item =>
                                                           {
                                                               var groupCollection = new ObservableGroupCollection<GenericFacetGroupViewModel, GenericFacetValueViewModel>(new GenericFacetGroupViewModel(item.Key));
                                                               // A value starts selected when its Description
                                                               // appears in the input's SelectedFacetValues,
                                                               // matched by exact string equality.
                                                               groupCollection.Reset(item.Items.Select(facet => new GenericFacetValueViewModel(facet, _input.SelectedFacetValues.Contains(facet.Description))));
                                                               return groupCollection;

                                                           });

                LogApiCallComplete();
                FacetValueCells.Reset(facetDictionary);
                
                // Content when at least one group came back, NoContent when the fetch returned
                // none.
                ViewState.CurrentState = facetDictionary.Any() ? ViewState.State.Content : ViewState.State.NoContent;
            }
            catch (OperationCanceledException)
            {
                // This is caused by multiple requests being fired off that we do not want.
            }
            catch (RequestCanceledDueToNoReauthException _)
            {
                // A subsequent request was made without means of reauthenticating
            }
            catch (ApiException)
            {
                // Only ApiException is logged and shown as an error; the two cancellation cases
                // above leave ViewState at Loading, and other exceptions are not caught here.
                LogError();
                ViewState.CurrentState = ViewState.State.Error;
            }
        }

        private int GetResultsCount()
        {
            // With some values selected, the count is the sum of their results; with none
            // selected, it is the sum over every value. Values A(10, selected) and B(5) give 10;
            // with nothing selected they give 15.
            var knowFacetTotalResult = FacetValueCells.SelectMany(group => group).Where(it => it.IsSelected);
            if (!knowFacetTotalResult.Any())
            {
                return FacetValueCells.SelectMany(group => group).Sum(it => it.FacetResultsCount);
            }
            
            return knowFacetTotalResult.Sum(it => it.FacetResultsCount);
        }

        /// <summary>
        /// Logs the retry and reruns the same load as the first screen load.
        /// </summary>
        private async void OnTryAgainTapped()
        {
            LogRetry();
            await FetchFiltersAsync();
        }

        private void OnApplyFacetsPressed()
        {
            var selectedValues = new List<string>();
            // Walks the groups in display order, so the names keep their on-screen order.
            foreach (var value in FacetValueCells.SelectMany(group => group).ToList())
            {
                if (value.IsSelected)
                {
                    selectedValues.Add(value.FacetValueName);
                }
            }
            
            // Joined with commas only for analytics; the navigation call gets the list itself.
            var values = string.Join(",", selectedValues);
            LogFacetSubmit(values);

            // Without a NavigationService the submit is still logged, but the screen is not
            // dismissed.
            NavigationService?.DismissScreenWithSelection(_input.CurrentFacet, selectedValues, GetResultsCount());
        }

        private void ClearSelectedFacets()
        {
            LogFacetClearAll();

            foreach (var item in FacetValueCells.SelectMany(group => group).ToList())
            {
                // Selected rows stay enabled through this class's own updates, so they are cleared
                // here; zero-count rows become disabled once cleared.
                item.IsSelected = false;
            }
        }
    }
}
