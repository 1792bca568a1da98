/*
 * Drives a two-row from/to range filter screen. Once Input is set, FetchFacetValuesAsync loads the
 * ordered range steps for Input.Key, preselects the ends from the current filter query and builds
 * the two rows. Tapping a row runs its Action, which opens a single-select picker bounded by the
 * other end; the picker's choice comes back through OnValueSelected, which updates the ends and
 * rebuilds the rows. _selectedFrom and _selectedTo are the state shared by every step.
 * OnDoneTapped packs the range as a "from..to" filter part, adds the footer toggle queries and
 * dismisses the screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Analytics;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Data;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Helpers.RangeFormatter;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.Views;
using RenleMex.BuyerApp.Core.Views.Navigation;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;


namespace RenleMex.BuyerApp.Core.ViewModels.Search
{
    public partial class RangeFacetViewModel : ObservableObject
    {
        private const string FacetSubmit = "Facet_submit";
        private const string AllValues = "All_values";
        private const string Any = "Any";
        /// <summary>
        /// Key of the extras dictionary sent to the picker and read back in OnValueSelected to tell
        /// which end of the range is being chosen.
        /// </summary>
        private const string RangeComponentExtraKey = "rangeComponent";
        private const string FromExtra = "From";
        private const string ToExtra = "To";
        /// <summary>
        /// Joins the lower and upper query parts, as in "100..200"; PreselectFacetValues splits on
        /// the same text, so both sides must agree on it.
        /// </summary>
        private const string RangeQuerySeparator = "..";

        private void LogViewWillAppear()
        {
            _analyticsLogger.LogState($"Facet_{Input.Name}");
        }

        /// <summary>
        /// Tags hold only the toggles whose state differs from their default, plus the selected
        /// range under AllValues, which is empty unless both ends are set.
        /// </summary>
        private void LogDoneTapped()
        {
            var tags = new Dictionary<string, string>();

            if (Input.FacetType.HasFooter())
            {
                foreach (var toggleViewModel in FooterToggleViewModels)
                {
                    if (toggleViewModel.ToggleState != toggleViewModel.DefaultValue)
                        tags[toggleViewModel.QueryKey] = $"{toggleViewModel.ToggleState}";
                }
            }

            tags[AllValues] = FormatSelectedRange();

            _analyticsLogger.LogAction(FacetSubmit, tags);
        }

        /// <summary>
        /// Both ends must be set, because the formatter is given each step; the upper end is
        /// formatted against RangeUpperLimit, as on the "to" row.
        /// </summary>
        private string FormatSelectedRange()
        {
            if (_selectedFrom == null || _selectedTo == null)
                return string.Empty;

            return $"{RangeFormatter.FormatFromValue(_selectedFrom)}-{RangeFormatter.FormatToValue(_selectedTo, RangeUpperLimit)}";
        }

        /// <summary>
        /// Filled by the Input setter with one entry per toggle; setting Input again appends to the
        /// list rather than replacing it.
        /// </summary>
        public List<RangeFooterToggleViewModel> FooterToggleViewModels { get; } = new List<RangeFooterToggleViewModel>();

        private readonly ISearchService _searchService;
        private readonly IAnalyticsLogger _analyticsLogger;

        /// <summary>
        /// Assigned only by a completed fetch; RangeUpperLimit, Count with both ends set, and the
        /// row and picker builders all read it.
        /// </summary>
        private RangeFacetValues _facetValues;

        /// <summary>
        /// Each end is a step from AvailableOptions, and null means that end is unset.
        /// OnValueSelected and OnClearFacets leave both ends set or both null, but preselection can
        /// leave just one set if a query part matches no step.
        /// </summary>
        private RangeStep? _selectedFrom;
        private RangeStep? _selectedTo;

        internal RangeFormatter RangeFormatter { get; set; }

        private RangeFacetInput _input;
        private RangeFacetValueCellViewModel? _selectedItem;

        public RangeFacetViewModel(ISearchService searchService, IAnalyticsLogger analyticsLogger)
        {
            _searchService = searchService;
            _analyticsLogger = analyticsLogger;
            FacetValues = new SmartObservableCollection<RangeFacetValueCellViewModel>();
            ViewState = new ViewState();
        }

        public INavigationService? NavigationService { get; set; }

        public RangeFacetInput Input
        {
            get => _input;

            // Setting Input builds the formatter for the facet type and appends a footer toggle
            // view model for each toggle, with its checked state read from the current search
            // query.
            set
            {
                _input = value;
                RangeFormatter = _input.FacetType.GetFormatter();

                _input.FacetType.GetToggleQueryKey();

                foreach (var toggle in _input.RangeFacetToggles)
                {
                    FooterToggleViewModels.Add(new RangeFooterToggleViewModel(toggle, GetCheckedStatus(toggle)));
                }
            }
        }
        public SmartObservableCollection<RangeFacetValueCellViewModel> FacetValues { get; }
        public ViewState ViewState { get; }

        public string DoneButtonTitle => AppResources.GenericFacetValuesApplyButtonText;
        public string ResetButtonTitle => AppResources.ResetAllFieldsNoCount;
        public string Title => Input.Name;
        public string LoadingText => AppResources.LoadingFilters;
        public string RetryButtonText => AppResources.TryAgain;
        public string NoFiltersFoundText => AppResources.NoFiltersFound;

        public bool ShouldDisplayFooter => Input.FacetType.HasFooter();

        // Represents the row the user tapped
        public RangeFacetValueCellViewModel? SelectedItem
        {
            get => _selectedItem;

            set
            {
                // Storing the row immediately runs its Action, so a tap opens the matching picker.
                _selectedItem = value;
                HandleSelectedItemChanged(_selectedItem);
            }
        }

        /// <summary>
        /// The From of the last step is the top of the scale. Last() throws on an empty list, which
        /// is why rows are built only after the fetch finds options.
        /// </summary>
        private int RangeUpperLimit => _facetValues.AvailableOptions.Last().From;

        // Represents the result set size across selected range
        private int Count => _selectedTo is not null && _selectedFrom is not null ?
            _facetValues.AvailableOptions
            .Take(_facetValues.AvailableOptions.IndexOf(_selectedTo!) + 1)
            .Skip(_facetValues.AvailableOptions.IndexOf(_selectedFrom!))
            .Sum(element => element.Count) : 0;

        // The formatted facet value i.e. (1,234 results)
        private string FormattedCount => RangeFormatter.FormatCount(Count);

        /// <summary>
        /// The load is not awaited by the view, so progress is reported only through ViewState.
        /// </summary>
        public async void ViewDidLoad()
        {
            await FetchFacetValuesAsync();
        }

        public void ViewWillAppear()
        {
            LogViewWillAppear();
        }

        public virtual async Task FetchFacetValuesAsync()
        {
            // Loading is set first; every normal path then sets Content, NoContent or Error, but
            // the reauth cancellation leaves Loading in place.
            ViewState.CurrentState = ViewState.State.Loading;

            try
            {
                _facetValues = await _searchService
                                    .FetchRangeFacetValuesAsync(Input.Key, Input.SearchQuery);

                // Rows are built only when options exist, because RangeUpperLimit needs at least
                // one step. Preselection runs first so the rows show the range taken from the
                // query.
                if (_facetValues.AvailableOptions.Any())
                {
                    PreselectFacetValues();
                    CreateRangeFacetValues();
                    ViewState.CurrentState = ViewState.State.Content;
                }
                else
                {
                    ViewState.CurrentState = ViewState.State.NoContent;
                }
            }
            catch (RequestCanceledDueToNoReauthException)
            {
                // Do nothing here as we are handling this in the Api base class 
            }
            catch (ApiException)
            {
                ViewState.CurrentState = ViewState.State.Error;
            }
        }

        // Called whenever we dismiss the single select facet screens
        public void OnValueSelected(string valueKey, IReadOnlyDictionary<string, string> extra)
        {
            // A null result means the key matched no step, and that end is cleared.
            var selectedValue = _facetValues.FindRangeStepByIdentifiableString(valueKey);

            // We need to determine which component of the range we're updating
            if (extra[RangeComponentExtraKey] == FromExtra)
            {
                // Clearing the lower end while an upper end is set falls back to the first step,
                // so the range stays complete; with no upper end, both ends stay null.
                if (selectedValue == null)
                    _selectedFrom = _selectedTo != null ? _facetValues.AvailableOptions.First() : null;
                else
                {
                    // Choosing a lower end while the upper is unset fills the upper end with the
                    // last step, so both ends end up set.
                    _selectedFrom = selectedValue;
                    _selectedTo = _selectedTo ?? _facetValues.AvailableOptions.Last();
                }
            }
            else
            {
                // Mirror of the lower-end case: a cleared upper end becomes the last step if a
                // lower end exists, and a chosen upper end fills a missing lower end with the
                // first step.
                if (selectedValue == null)
                    _selectedTo = _selectedFrom != null ? _facetValues.AvailableOptions.Last() : null;
                else
                {
                    _selectedTo = selectedValue;
                    _selectedFrom = _selectedFrom ?? _facetValues.AvailableOptions.First();
                }
            }

            // Rebuilding refreshes both rows and the running count.
            CreateRangeFacetValues();
        }

        private void PreselectFacetValues()
        {
            // Example: the filter value "100..200" splits into "100" and "200", and each part is
            // matched against the steps' own query formatting. Only the first value for the key is
            // used, and a value without the separator selects nothing.
            var filterQueryMap = Input.SearchQuery.FilterQuery;

            if (!filterQueryMap.ContainsKey(Input.Key) || !filterQueryMap[Input.Key].Any())
                return;

            var tokens = filterQueryMap[Input.Key].First().Split(new[] { RangeQuerySeparator }, StringSplitOptions.None);

            // Expecting a range facet to look like this "100..200"
            if (tokens.Length > 1)
            {
                var selectedFromQuery = tokens[0];
                // Reached only when the value has a separator, so both ends are present.
                var selectedToQuery = tokens[1];

                _selectedFrom = _facetValues.AvailableOptions.FirstOrDefault(item => selectedFromQuery == item.FormatFromQuery());
                _selectedTo = _facetValues.AvailableOptions.FirstOrDefault(item => selectedToQuery == item.FormatToQuery(Input.FacetType.GetMaximumValue()));
            }
        }

        private void CreateRangeFacetValues()
        {
            // Computed once and shown on both rows, since it covers the whole selected range.
            // Example: with step counts 5, 3, 0 and 7 and the ends at indexes 1 and 3,
            // Take(4).Skip(1) sums 3 + 0 + 7 = 10. With either end unset, the count is 0.
            var formattedCountValue = FormattedCount;

            var fromFacetValue = new RangeFacetValueCellViewModel
                (
                    facetName: AppResources.RangeFrom,
                    selectedValue: RangeFormatter.FormatFromValue(_selectedFrom),
                    count: formattedCountValue
                )
                {
                    Action = OpenRangeStartSelection
                };

            var toFacetValue = new RangeFacetValueCellViewModel
                (
                    facetName: AppResources.RangeTo,
                    selectedValue: RangeFormatter.FormatToValue(_selectedTo, RangeUpperLimit),
                    count: formattedCountValue
                )
                {
                    Action = OpenRangeEndSelection
                };

            var newFacetValues = new List<RangeFacetValueCellViewModel>
                {
                    fromFacetValue,
                    toFacetValue,
                };

            // The clear command is re-queried here because every caller may have just changed the
            // ends, which is what its CanExecute checks.
            FacetValues.Reset(newFacetValues);
            ClearFacetsCommand.NotifyCanExecuteChanged();
        }

        /// <summary>
        /// Offers the steps from the first one up to the current upper end, or all steps if it is
        /// unset, so the lower end cannot pass the upper. Example: with the upper end at index 2,
        /// steps 0 to 2 are listed.
        /// </summary>
        private void OpenRangeStartSelection()
        {
            var tappedValue = _selectedTo ?? _facetValues.AvailableOptions.Last();
            var tappedIndex = _facetValues.AvailableOptions.IndexOf(tappedValue);

            var cellViewModels = CreateFromList(_facetValues.AvailableOptions.Take(tappedIndex + 1).ToList());

            NavigationService?.NavigateToFacet(new SingleSelectFacetInput(
                viewModels: cellViewModels,
                extras: CreateRangeExtraDictionary(FromExtra),
                title: $"{Title} {AppResources.RangeFrom}"));
        }

        /// <summary>
        /// Offers the steps from the current lower end, or the first step, through to the last, so
        /// the upper end cannot fall below the lower.
        /// </summary>
        private void OpenRangeEndSelection()
        {
            var tappedValue = _selectedFrom ?? _facetValues.AvailableOptions.First();
            var tappedIndex = _facetValues.AvailableOptions.IndexOf(tappedValue);

            var cellViewModels = CreateToList(_facetValues.AvailableOptions.Skip(tappedIndex).ToList());

            NavigationService?.NavigateToFacet(new SingleSelectFacetInput(
                viewModels: cellViewModels,
                extras: CreateRangeExtraDictionary(ToExtra),
                title: $"{Title} {AppResources.RangeTo}"));
        }

        private Dictionary<string, string> CreateRangeExtraDictionary(string rangeComponent)
        {
            return new Dictionary<string, string>()
            {
                { RangeComponentExtraKey, rangeComponent }
            };
        }

        /// <summary>
        /// Walks the steps from last to first, adding each step's count to a running total, so each
        /// row shows the results from that step up to the picker's top bound; Insert(0) keeps the
        /// rows in ascending order. Example: counts 5, 0 and 3 give totals 8, 3 and 3 for steps 0,
        /// 1 and 2. Rows whose running total is zero are hidden. An empty list on the first call
        /// returns null, because the list is created only after the empty check.
        /// </summary>
        private List<SingleSelectFacetValueCellViewModel> CreateFromList(IList<RangeStep> items, int previousCount = 0, List<SingleSelectFacetValueCellViewModel>? mutableResult = null)
        {
            if (!items.Any())
                return mutableResult!;

            mutableResult ??= new List<SingleSelectFacetValueCellViewModel>();

            var step = items.Last();
            var isSelected = step == _selectedFrom;
            var count = previousCount + step.Count;
            var identifier = step.ToIdentifiableString();

            // Don't display if we have 0 results
            if (count > 0)
            {
                var facet = new SingleSelectFacetValueCellViewModel(
                    name: RangeFormatter.FormatFromValue(step),
                    totalCount: RangeFormatter.FormatCount(count),
                    isSelected: isSelected,
                    contentId: identifier
                );

                mutableResult.Insert(0, facet);
            }

            return CreateFromList(items.Take(items.Count - 1).ToList(), count, mutableResult);
        }

        /// <summary>
        /// Mirror of CreateFromList, walking forward from the picker's lower bound, so each row
        /// shows the results from that bound up to its step. Example: counts 5, 0 and 3 give totals
        /// 5, 5 and 8; rows are appended in order.
        /// </summary>
        private List<SingleSelectFacetValueCellViewModel> CreateToList(IList<RangeStep> items, int previousCount = 0, List<SingleSelectFacetValueCellViewModel>? mutableResult = null)
        {
            if (!items.Any())
                return mutableResult!;

            mutableResult ??= new List<SingleSelectFacetValueCellViewModel>();

            var step = items.First();
            var isSelected = step == _selectedTo;
            var count = previousCount + step.Count;
            var identifier = step.ToIdentifiableString();

            // Don't display if we have 0 results
            if (count > 0)
            {
                var facet = new SingleSelectFacetValueCellViewModel(
                    name: RangeFormatter.FormatToValue(step, RangeUpperLimit),
                    totalCount: RangeFormatter.FormatCount(count),
                    isSelected: isSelected,
                    contentId: identifier
                );

                mutableResult.Add(facet);
            }

            return CreateToList(items.Skip(1).ToList(), count, mutableResult);
        }

        // Handle the row tap here
        private void HandleSelectedItemChanged(RangeFacetValueCellViewModel? item)
        {
            // A null selection does nothing.
            if (item == null) return;
            item.Action?.Invoke();
        }

        #region Commands

        /// <summary>
        /// Retry runs the same fetch again, which resets the state to Loading and rebuilds
        /// everything from the response.
        /// </summary>
        [RelayCommand]
        private async Task OnRetryLoadingFacetValues()
        {
            await FetchFacetValuesAsync();
        }

        /// <summary>
        /// Enabled while at least one end is set.
        /// </summary>
        [RelayCommand(CanExecute = nameof(HasFacetValues))]
        private void OnClearFacets()
        {
            // Clearing both ends makes the rows show unset values and a count of 0; the footer
            // toggles keep their states.
            _selectedFrom = null;
            _selectedTo = null;
            CreateRangeFacetValues();
        }

        private bool HasFacetValues()
        {
            return _selectedFrom != null || _selectedTo != null;
        }

        [RelayCommand]
        private void OnDoneTapped()
        {
            LogDoneTapped();

            var displayValues = new List<SelectedFacet.Value>();
            var additionalQueries = new List<AdditionalQuery>();

            // A range is sent only when both ends are set; a half-set range left by preselection
            // is dropped.
            if (_selectedFrom != null && _selectedTo != null)
            {
                displayValues.Add(new SelectedFacet.Value(
                    displayLabel: FormatDisplayLabel(),
                    filterQueryPart: FormatFilterQuery()));
            }

            // Every toggle produces a query: its state, when that differs from the default, or
            // null value and display when it matches, so each key is always passed on.
            foreach (var viewModel in FooterToggleViewModels)
            {
                if (viewModel.ToggleState != viewModel.DefaultValue)
                {
                    additionalQueries.Add(new AdditionalQuery(viewModel.QueryKey, $"{viewModel.ToggleState}", viewModel.DisplayValue, viewModel.IsPartOfBq));
                }
                else
                {
                    additionalQueries.Add(new AdditionalQuery(viewModel.QueryKey, null, null, viewModel.IsPartOfBq));
                }
            }

            var selectedFacet = new SelectedFacet(
                Input.Key,
                displayValues,
                additionalQueries
            );

            NavigationService?.DismissScreenWithSelectedFacet(selectedFacet);
        }

        private string FormatFilterQuery()
        {
            // Example: steps whose query forms are "100" and "200" give "100..200", the same shape
            // that PreselectFacetValues parses back. This is called only when both ends are set.
            return $"{_selectedFrom.FormatFromQuery()}{RangeQuerySeparator}{_selectedTo.FormatToQuery(Input.FacetType.GetMaximumValue())}";
        }

        private string FormatDisplayLabel()
        {
            // Fills the localised RangeFacetValue template with the two formatted ends, the lower
            // end first.
            return String.Format(
                AppResources.RangeFacetValue,
                RangeFormatter.FormatFromValue(_selectedFrom),
                RangeFormatter.FormatToValue(_selectedTo, RangeUpperLimit));
        }

        /// <summary>
        /// Toggles marked IsPartOfBq read the first value under their key in FilterQuery, and the
        /// others read AdditionalQuery. A missing or empty entry gives the toggle's default, and a
        /// present value must parse as a boolean, or Boolean.Parse throws.
        /// </summary>
        private bool GetCheckedStatus(RangeFacetToggle toggle)
        {
            var searchQuery = Input.SearchQuery;
            
            if (toggle.IsPartOfBq)
            {
                searchQuery.FilterQuery.TryGetValue(toggle.QueryKey, out var value);
                if (value == null || !value.Any())
                {
                    return toggle.DefaultValue;
                }

                return Boolean.Parse(value.First());
            }
            else
            {
                if(!Input.SearchQuery.AdditionalQuery.ContainsKey(toggle.QueryKey))
                {
                    return toggle.DefaultValue;
                }

                return Boolean.Parse(searchQuery.AdditionalQuery[toggle.QueryKey]);
            }
        }

        #endregion

        /// <summary>
        /// Adds the dismissal that hands the chosen facet back; picker navigation comes from the
        /// inherited interface.
        /// </summary>
        public interface INavigationService : ISingleSelectFacetNavigationService
        {
            void DismissScreenWithSelectedFacet(SelectedFacet selectedFacet);
        }
    }
}
