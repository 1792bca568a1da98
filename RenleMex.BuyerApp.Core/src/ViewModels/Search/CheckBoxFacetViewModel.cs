/*
 * Drives a one-checkbox facet screen. On load it fetches the facet's values for the current search
 * query, picks the entry marked "true", shows its label and count, and pre-checks it from the
 * query's existing filter. ViewState moves from Loading to NoContent, Content or Error. Tapping
 * toggles FacetSelected and reset clears it, and each refreshes the reset title's count. Done is
 * enabled only once a value has loaded; it logs the chosen labels and hands the navigation service
 * a SelectedFacet for Input.Key holding one value or none.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Data;
using CommunityToolkit.Mvvm.ComponentModel;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.Views;
using RenleMex.BuyerApp.Core.Views.Navigation;
using CommunityToolkit.Mvvm.Input;

namespace RenleMex.BuyerApp.Core.ViewModels.Search
{
    public partial class CheckBoxFacetViewModel : ObservableObject
    {
        private const string FacetSubmit = "Facet_submit";
        private const string AllValues = "All_values";

        private readonly ISearchService _searchService;
        private readonly IAnalyticsLogger _analyticsLogger;
        /// <summary>
        /// Assigned only after a fetch finds a value, and null until then, which keeps the done
        /// command disabled through HasFacetValues.
        /// </summary>
        private FacetItemValue _facetItemValue;

        private void LogViewWillAppear()
        {
            _analyticsLogger.LogState($"Facet_{Input.Name}");
        }

        private void LogDoneTapped(List<SelectedFacet.Value> value)
        {
            // Labels are joined with commas; an empty selection logs an empty string.
            var concatenatedValues = string.Join(",", value.Select(value => value.DisplayLabel));
            var additionalInfo = new Dictionary<string, string>
            {
                { AllValues, concatenatedValues }
            };
            _analyticsLogger.LogAction(FacetSubmit, additionalInfo);
        }

        public ViewState ViewState { get; } = new ViewState();

        public CheckBoxFacetViewModel(ISearchService searchService, IAnalyticsLogger analyticsLogger, CheckBoxFacetInput input)
        {
            _searchService = searchService;
            _analyticsLogger = analyticsLogger;
            Input = input;
        }

        public INavigationService NavigationService { get; set; }
        public CheckBoxFacetInput Input { get; }
        public string DoneButtonTitle => AppResources.GenericFacetValuesApplyButtonText;
        /// <summary>
        /// Passes 1 or 0 to the resource format, because this screen has a single value that can be
        /// checked.
        /// </summary>
        public string ResetButtonTitle => string.Format(AppResources.ResetAllFields, FacetSelected ? 1 : 0);
        public string Title => Input.Name;
        public string LoadingText => AppResources.LoadingFilters;
        public string TryAgainText => AppResources.TryAgain;
        public string NoFiltersFoundText => AppResources.NoFiltersFound;
        private bool HasFacetValues => _facetItemValue != null;

        [ObservableProperty]
        private string _facetName;

        [ObservableProperty]
        private string _facetCount;

        [ObservableProperty]
        private bool _facetSelected;

        public async void ViewDidLoad()
        {
            // Callers cannot await this method; loading progress is reported only through
            // ViewState.
            await FetchFacetValuesAsync();
        }

        public void ViewWillAppear()
        {
            LogViewWillAppear();
        }

        private async Task FetchFacetValuesAsync()
        {
            // Set before the request so the view shows the loading text while it runs, including
            // on a retry.
            ViewState.CurrentState = ViewState.State.Loading;
            try
            {
                var facetValues = await _searchService.FetchFacetValuesAsync(Input.Key, Input.SearchQuery);
                var facetItemValue = GetFacetItemValue(facetValues);
                if (facetItemValue == null)
                {
                    ViewState.CurrentState = ViewState.State.NoContent;
                    return;
                }
                _facetItemValue = facetItemValue;
                // Prefers the input facet's label; if that is blank it uses the value's
                // description, and if that is also blank, the FacetValueNone text.
                FacetName =  string.IsNullOrWhiteSpace(Input.Facet.Label)
                            ? (string.IsNullOrWhiteSpace(facetItemValue.Description) ? AppResources.FacetValueNone : facetItemValue.Description)
                            : Input.Facet.Label;
                // "n0" adds group separators and drops decimals in the current culture, for
                // example 12345 becomes "12,345" in an English culture.
                FacetCount = $"{facetItemValue.Count:n0}";
                PreselectFacetValue(facetItemValue);
                // Runs after _facetItemValue is set so the done button re-reads HasFacetValues and
                // becomes enabled.
                DoneTappedCommand.NotifyCanExecuteChanged();
                ViewState.CurrentState = ViewState.State.Content;
            }
            catch (RequestCanceledDueToNoReauthException) { }
            catch (ApiException)
            {
                ViewState.CurrentState = ViewState.State.Error;
            }
        }

        private FacetItemValue GetFacetItemValue(FacetValues facetValues)
        {
            // A null or empty response returns null, which the caller shows as NoContent.
            if (facetValues?.Items == null || facetValues.Items.Count == 0)
            {
                return null;
            }
            // Both matches ignore case. Only the first key equal to "true" is used: if it has no
            // value described as "true", the inner FirstOrDefault yields null and the outer
            // FirstOrDefault returns that null rather than trying a later key.
            return facetValues.Items
                .Where(facetItem => facetItem.Key.ToLowerInvariant() == "true")
                .Select(facetItem => facetItem.Items.FirstOrDefault(facetItemValue => facetItemValue.Description.ToLowerInvariant() == "true"))
                .FirstOrDefault();
        }

        private void PreselectFacetValue(FacetItemValue facetValue)
        {
            // Only a query that already filters on this key changes FacetSelected; otherwise the
            // checkbox keeps its current state.
            if (Input.SearchQuery.FilterQuery.TryGetValue(Input.Key, out var keys))
            {
                // Checked when any existing filter entry equals the value's description exactly,
                // with case counting.
                FacetSelected = keys.FirstOrDefault(item => item == facetValue.Description) != null;
                OnPropertyChanged(nameof(ResetButtonTitle));
            }
        }

        public interface INavigationService
        {
            void DismissScreenWithSelectedFacet(SelectedFacet selectedFacet);
        }

        [RelayCommand(CanExecute = nameof(HasFacetValues))]
        private void OnDoneTapped()
        {
            // When unchecked, an empty list is sent, so the caller still receives the key but with
            // no values.
            var selectedFacetValues = FacetSelected
                ? new List<SelectedFacet.Value>()
                {
                    new SelectedFacet.Value(FacetName, _facetItemValue.Description)
                }
                : new List<SelectedFacet.Value>();

            LogDoneTapped(selectedFacetValues);
            // Without a navigation service the selection is logged but the screen is not
            // dismissed.
            NavigationService?.DismissScreenWithSelectedFacet(new SelectedFacet(Input.Key, selectedFacetValues));
        }

        [RelayCommand]
        private void OnClearSelectedFacets()
        {
            FacetSelected = false;
            // ResetButtonTitle is a computed property, so its change has to be raised by hand
            // after FacetSelected changes.
            OnPropertyChanged(nameof(ResetButtonTitle));
        }

        [RelayCommand]
        private async Task OnRetryLoadingFacetValues()
        {
            await FetchFacetValuesAsync();
        }

        [RelayCommand]
        private void OnFacetTapped()
        {
            FacetSelected = !FacetSelected;
            OnPropertyChanged(nameof(ResetButtonTitle));
        }
    }
}
