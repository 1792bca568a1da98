/*
 * Drives a search filter-editing screen. It loads the facet list from the search service, sorts it
 * into three display groups, and keeps a cloned working query that every facet selection edits.
 * Each finished selection updates that query, clears dependent facets, recomputes which cells are
 * enabled and refetches the result count. That count gates and labels the show-results command. On
 * load, facets and the count are fetched in parallel, then the already-applied filters are
 * replayed onto the cells; navigation goes through one combined service set from outside.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Data;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Core.Views;
using RenleMex.BuyerApp.Core.Views.Navigation;
using RenleMex.ApiClient;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace RenleMex.BuyerApp.Core.ViewModels.Search
{
	public partial class EditFiltersViewModel : ObservableObject
	{
		/// <summary>
		/// Passed to the multi-select facet editors as their screen type.
		/// </summary>
		private const string ScreenType = "search";

		/// <summary>
		/// Shared by the first-group ordering and the dependency table below, so both refer to the
		/// same keys.
		/// </summary>
		private const string MakeKey = "Make";
		private const string ModelKey = "Model";
		private const string ModelGroupKey = "ModelGroup";
		private const string DerivativeKey = "Derivative";
		private readonly ISearchService _searchService;
		private readonly EditFiltersInput _input;
		/// <summary>
		/// Facets with these keys form the first group, ordered by this array rather than by
		/// backend index; the group is created with IsDisplayed false.
		/// </summary>
		private readonly string[] _firstFacetGroupKeys = new[]
		{
			"VehicleType", MakeKey, ModelGroupKey, ModelKey, DerivativeKey
		};
		/// <summary>
		/// Second group, also ordered by this array and displayed.
		/// </summary>
		private readonly string[] _secondFacetGroupKeys = new[]
		{
			"SaleLocation", "SaleDate", "SaleType", "SaleChannel"
		};
		/// <summary>
		/// Range facets whose lowercased key is not listed are dropped by IsKnownFacet, so entries
		/// must stay lowercase.
		/// </summary>
		private string[] _knownRangeFacets = new[] { "dateregistered", "capcleanprice", "mileage" };
		/// <summary>
		/// Same rule as the range list, applied to checkbox facets.
		/// </summary>
		private string[] _knownCheckboxFacets = new[] { "hasbatteryhealthreport" };
		/// <summary>
		/// Choosing a Make clears ModelGroup, Model and Derivative, and those cells stay disabled
		/// while Make has no applied values.
		/// </summary>
		private readonly Dictionary<string, List<string>> _facetDependencies = new Dictionary<string, List<string>>
		{
			[MakeKey] = new List<string> { ModelGroupKey, ModelKey, DerivativeKey }
		};
		private FacetCellViewModel _selectedFacet;
		/// <summary>
		/// Last successful count; a failed or canceled fetch leaves the previous value, so
		/// CanApplyFilters also checks the error and in-progress flags.
		/// </summary>
		private int _numberOfSearchResults;
		/// <summary>
		/// Edited in place by every selection and reset, then handed to the results screen.
		/// </summary>
		private SearchQuery _appliedFiltersQuery;
		/// <summary>
		/// Display text per range facet key, used to label restored range selections and rebuilt
		/// from the cells when results are shown.
		/// </summary>
		private Dictionary<string, string> _rangeFacetsDisplayValues;

		public EditFiltersViewModel(ISearchService searchService, EditFiltersInput input)
		{
			_searchService = searchService;
			_input = input;
			// Cloned so edits on this screen work on a separate query object from the input's.
			_appliedFiltersQuery = _input.SelectedFiltersQuery.Clone();
			_rangeFacetsDisplayValues = _input.RangeFacetsDisplayValues.ToDictionary();
			Facets = new SmartObservableCollection<ObservableGroupCollection<FacetGroupViewModel, FacetCellViewModel>>();
			ViewState = new ViewState();
		}

		/// <summary>
		/// One object serves every facet editor and the results screen; HandleFacetSelectionChanged
		/// casts it to the part each facet type needs.
		/// </summary>
		public interface INavigationService : ISearchResultsNavigationService, IMultiSelectFacetNavigationService, IRangeFacetNavigationService, ICheckBoxFacetNavigationService
		{
		}

		/// <summary>
		/// Calls through it are null-conditional, so nothing navigates while it is unset.
		/// </summary>
		public INavigationService NavigationService { get; set; }

		public SmartObservableCollection<ObservableGroupCollection<FacetGroupViewModel, FacetCellViewModel>> Facets { get; }

		public ViewState ViewState { get; private set; }

		public string Title => AppResources.EditFiltersTitle;

		public Dictionary<string, string> RangeFacetDisplayValues { get; private set; }

		public string NumberOfSelectedFiltersText { get; set; }

		public string ResetButtonTitle => string.Format(AppResources.ResetAllFields, NumberOfSelectedFilters);

		public string ShowSearchResultsButtonTitle { get; private set; }

		public string ErrorButtonTitle => AppResources.TryAgain;

		public string RetryFetchingCountsButtonTitle => AppResources.Retry;

		public string RetryFetchingCountsMessage => AppResources.LoadingIssues;

		public string LoadingFacetsText => AppResources.LoadingSearch;

		public bool HasErrorWhileFetchingCounts { get; private set; }

		public bool ConnectionInProgress { get; private set; }

		public FacetedSearchViewModel.AppliedFiltersLabelColorState AppliedFiltersLabelColor { get; private set; }

		public FacetCellViewModel SelectedFacet
		{
			get => _selectedFacet;
			// Setting a cell opens its editor straight away; null and disabled cells are ignored.
			set
			{
				_selectedFacet = value;
				HandleFacetSelectionChanged(_selectedFacet);
			}
		}

		private int NumberOfSelectedFilters => _appliedFiltersQuery.NumberOfSelectedFilters;

		/// <summary>
		/// Awaiting the parallel fetch first ensures the cells exist before selections are
		/// replayed, and enabled state is recomputed afterwards because Make only gets its applied
		/// values during the replay.
		/// </summary>
		public async void ViewDidLoad()
		{
			await FetchFacetsAndCountIfNeededAsync();
			UpdateSelectedFacetsIfNeeded();
			UpdateFacetsEnabledState();
		}

		/// <summary>
		/// Facets are fetched once; later calls with facets present go straight to Content. On a
		/// canceled request the state stays Loading.
		/// </summary>
		public virtual async Task FetchFacetsIfNeededAsync()
		{
			if (!Facets.Any())
			{
				ViewState.CurrentState = ViewState.State.Loading;

				try
				{
					AddFacets(await _searchService.FetchFacetsAsync());
					// Runs before any selection is replayed, so dependent cells start disabled.
					UpdateFacetsEnabledState();
					ViewState.CurrentState = ViewState.State.Content;
				}
				catch (RequestCanceledDueToNoReauthException)
				{
					// NOTE we don't care if the request was canceled because it probably was to magic
					// it back on screen (when they do a reauth).
				}
				catch (ApiException)
				{
					ViewState.CurrentState = ViewState.State.Error;
				}
			}
			else
			{
				ViewState.CurrentState = ViewState.State.Content;
			}
		}

		/// <summary>
		/// The flags are pushed to the UI before awaiting so the button shows its loading title and
		/// cannot execute mid-request; the finally block clears the flag on success, error or
		/// cancel.
		/// </summary>
		public virtual async Task FetchSummaryResultsAsync()
		{
			HasErrorWhileFetchingCounts = false;
			ConnectionInProgress = true;
			UpdateShowResultsSection();

			try
			{
				var result = await _searchService.FetchSummaryResultsAsync(_appliedFiltersQuery);

				_numberOfSearchResults = result.Count;
			}
			catch (RequestCanceledDueToNoReauthException)
			{
				// NOTE we don't care if the request was canceled because it probably was to magic
				// it back on screen (when they do a reauth).
			}
			catch (ApiException)
			{
				HasErrorWhileFetchingCounts = true;
			}
			finally
			{
				ConnectionInProgress = false;
				UpdateShowResultsSection();
			}
		}

		public async Task ResetFiltersAsync()
		{
			// Clears the query and every cell, then fetches the count for the empty query.
			_appliedFiltersQuery.ClearAll();
			Facets.SelectMany(facetGroup => facetGroup)
				.ToList()
				.ForEach(viewModel => viewModel.Clear());
			await FetchSummaryResultsAsync();
		}

		/// <summary>
		/// Called when a facet editor returns its selection.
		/// </summary>
		public async void OnFacetSelectionFinished(SelectedFacet selectedFacet)
		{
			// If the facet was removed from view, then don't handle the event
			if (!Facets.SelectMany(facet => facet).ToList().Select(facet => facet.Key).Contains(selectedFacet.Key))
			{
				return;
			}
			// Each value's FilterQueryPart becomes one entry in the filter query for this key.
			var value = selectedFacet.Values.Select(value => value.FilterQueryPart).ToList();

			_appliedFiltersQuery.UpdateFilterQuery(selectedFacet.Key, value);
			_appliedFiltersQuery.UpdateAdditionalQuery(selectedFacet.Key, selectedFacet.AdditionalQuery);
			UpdateSelectedFacetUI(selectedFacet);

			// For example, a new Make empties ModelGroup, Model and Derivative both in the query
			// and on their cells.
			if (_facetDependencies.ContainsKey(selectedFacet.Key))
			{
				foreach (var key in _facetDependencies[selectedFacet.Key])
				{
					_appliedFiltersQuery.UpdateFilterQuery(key, new List<string>());
					_appliedFiltersQuery.UpdateAdditionalQuery(key, new List<AdditionalQuery>());
					Facets
						.SelectMany(facetGroup => facetGroup)
						.FirstOrDefault(vm => vm.Key == key)
						?.Update(null, null);
				}
			}

			// NOTE the reset of this method is all about figuring out how many results one should get
			// with the newly updated query.
			UpdateFacetsEnabledState();
			await FetchSummaryResultsAsync();
		}

		/// <summary>
		/// Backs the generated ShowSearchResultsCommand.
		/// </summary>
		[RelayCommand(CanExecute = nameof(CanApplyFilters))]
		private void OnShowSearchResults()
		{
			// Snapshots each range cell's applied text so the results screen can label range
			// filters.
			var rangeFacetsCells = Facets
				.SelectMany(facetGroup => facetGroup)
				.Where(facetViewModel => facetViewModel.Facet.Type == FacetValuesType.Range)
				.ToList();

			_rangeFacetsDisplayValues.Clear();
			foreach (var rangeFacetsCell in rangeFacetsCells)
			{
				_rangeFacetsDisplayValues.Add(rangeFacetsCell.Key, rangeFacetsCell.AppliedValuesText);
			}

			// Exposes the same dictionary instance that was just rebuilt.
			RangeFacetDisplayValues = _rangeFacetsDisplayValues;
			NavigationService?.NavigateToSearchResults(
				new SearchResultsInput(_numberOfSearchResults, _appliedFiltersQuery, "Search_results", null, true)
			);
		}

		[RelayCommand]
		private async Task OnReset()
		{
			await ResetFiltersAsync();
		}

		[RelayCommand]
		private async Task OnRetryLoadingFacets()
		{
			await FetchFacetsAndCountIfNeededAsync();
		}

		[RelayCommand]
		private async Task OnRetryFetchingSummaryResults()
		{
			await FetchSummaryResultsAsync();
		}

		/// <summary>
		/// True only when the latest count succeeded, nothing is in flight and at least one result
		/// exists.
		/// </summary>
		private bool CanApplyFilters() => !HasErrorWhileFetchingCounts && !ConnectionInProgress && _numberOfSearchResults > 0;

		private void UpdateSelectedFacetUI(SelectedFacet selectedFacet)
		{
			// Cells without this key are skipped, since the lookup yields null.
			Facets.SelectMany(facetGroup => facetGroup)
				.SingleOrDefault(viewModel => viewModel.Key == selectedFacet.Key)
				?.Update(selectedFacet.Values, selectedFacet.AdditionalQuery);
		}

		/// <summary>
		/// Replays the incoming query onto the cells, covering keys found in either the filter
		/// query or the facet-specific additional query.
		/// </summary>
		private void UpdateSelectedFacetsIfNeeded()
		{
			if (_appliedFiltersQuery.FilterQuery.Any() || _appliedFiltersQuery.AdditionalQuery.Any())
			{
				var allFacets = Facets
					.SelectMany(facetGroup => facetGroup).ToList();

				foreach (var key in _appliedFiltersQuery.FilterQuery.Keys.Union(_appliedFiltersQuery.RawFacetSpecificAdditionalQuery.Keys).ToList())
				{
					var value = new List<SelectedFacet.Value>();
					var selectedFacet = allFacets.FirstOrDefault(facetViewModel => facetViewModel.Facet.Key == key);
					// A range cell gets one value: the stored display text plus the first query
					// part, or an empty query part when the key only has additional query.
					if (selectedFacet?.Facet.Type == FacetValuesType.Range)
					{
						if (_appliedFiltersQuery.FilterQuery.ContainsKey(key) && _appliedFiltersQuery.FilterQuery[key].Any())
							value.Add(new SelectedFacet.Value(_rangeFacetsDisplayValues[key], _appliedFiltersQuery.FilterQuery[key].FirstOrDefault()));
						else
							value.Add(new SelectedFacet.Value(_rangeFacetsDisplayValues[key], string.Empty));
					}
					else
					{
						// MileageWarranted is shown as a toggle on the Mileage cell, so it updates
						// that cell and continue skips the generic update for this key.
						if (key == "MileageWarranted")
						{
							value = new List<SelectedFacet.Value>()
							{
								new SelectedFacet.Value(AppResources.MileageFacetWarrantedToggleText, $"{true}")
							};
							UpdateSelectedFacetUI(new SelectedFacet("Mileage", value));
							continue;
						}
						else if (_appliedFiltersQuery.FilterQuery.ContainsKey(key))
						{
							// An empty query item is shown with the "none" label but keeps the
							// empty string as its query part.
							value = _appliedFiltersQuery.FilterQuery[key]
								.Select(item => new SelectedFacet.Value(item == string.Empty ? AppResources.FacetValueNone : item, item))
								.ToList();
						}
					}
					
					// UpdateSelectedFacetUI skips the update if no cell has this key, for example
					// when the facet was filtered out as an unknown type.
					UpdateSelectedFacetUI(new SelectedFacet(key, value));
				}
			}
		}

		private async Task FetchFacetsAndCountIfNeededAsync()
		{
			// Both tasks catch their own ApiException and cancellation, so the awaited WhenAll
			// does not fault on those errors.
			await Task.WhenAll(FetchFacetsIfNeededAsync(), FetchSummaryResultsAsync());
		}

		private void AddFacets(Facets facets)
		{
			var facetGroups = new List<ObservableGroupCollection<FacetGroupViewModel, FacetCellViewModel>>();
			RemoveUnknownTypeFacets(facets);
			// Union drops duplicate facets; sorting by BuyerSearchIndex fixes the order that the
			// third group keeps.
			var backendFilters = facets.AuctionFacets.Union(facets.VehicleFacets).Union(facets.ExtraFilters).OrderBy(facet => facet.BuyerSearchIndex).ToList();
			var firstGroupFilters = backendFilters.Where(it => _firstFacetGroupKeys.Contains(it.Key)).OrderBy(facet => Array.IndexOf(_firstFacetGroupKeys, facet.Key)).ToList();
			var secondGroupFilters = backendFilters.Where(it => _secondFacetGroupKeys.Contains(it.Key)).OrderBy(facet => Array.IndexOf(_secondFacetGroupKeys, facet.Key)).ToList();
			// Everything not in the first two groups, still in BuyerSearchIndex order.
			var thirdGroupFilters = backendFilters.Except(firstGroupFilters).Except(secondGroupFilters);

			facetGroups.Add(CreateFacetGroup(false, firstGroupFilters.ToList()));
			facetGroups.Add(CreateFacetGroup(true, secondGroupFilters.ToList()));
			facetGroups.Add(CreateFacetGroup(true, thirdGroupFilters.ToList()));
			// Replaces the whole collection with the three groups in one call.
			Facets.Reset(facetGroups);
		}

		private void RemoveUnknownTypeFacets(Facets facets)
		{
			facets.AuctionFacets = facets.AuctionFacets.Where(IsKnownFacet).ToList();
			facets.VehicleFacets = facets.VehicleFacets.Where(IsKnownFacet).ToList();
			facets.ExtraFilters = facets.ExtraFilters.Where(IsKnownFacet).ToList();
		}

		/// <summary>
		/// Multi-select types are always accepted; range and checkbox only by key list; any other
		/// type is rejected.
		/// </summary>
		private bool IsKnownFacet(Facet facet)
		{
			switch (facet.Type)
			{
				case FacetValuesType.MultiSelectList:
				case FacetValuesType.GroupedMultiSelectList:
					return true;
				case FacetValuesType.Range:
					return _knownRangeFacets.Contains(facet.Key.ToLowerInvariant());
				case FacetValuesType.CheckBox:
					return _knownCheckboxFacets.Contains(facet.Key.ToLowerInvariant());
			}

			return false;
		}

		private ObservableGroupCollection<FacetGroupViewModel, FacetCellViewModel> CreateFacetGroup(bool isDisplayed, IList<Facet> filters)
		{
			ObservableGroupCollection<FacetGroupViewModel, FacetCellViewModel> facetGroup;
			FacetGroupViewModel facetGroupViewModel;
			facetGroup = new ObservableGroupCollection<FacetGroupViewModel, FacetCellViewModel>
			(
				facetGroupViewModel = new FacetGroupViewModel
				{
					IsDisplayed = isDisplayed
				});
			// Each facet becomes one cell named by GetNewFacetName.
			filters.ToList().ForEach(facet => facetGroup.Add(new FacetCellViewModel(facet, facet.GetNewFacetName())));

			return facetGroup;
		}

		private void HandleFacetSelectionChanged(FacetCellViewModel facetCellViewModel)
		{
			if (facetCellViewModel == null || !facetCellViewModel.IsEnabled)
			{
				return;
			}

			// Each facet type opens its own editor, and each editor gets the working query so it
			// can show the current selection.
			switch (facetCellViewModel.Facet.Type)
			{
				case FacetValuesType.GroupedMultiSelectList:
					((IMultiSelectFacetNavigationService)NavigationService)?.NavigateToFacet(new MultiSelectFacetInput(facetCellViewModel.Facet, _appliedFiltersQuery, isGrouped: true, screenType: ScreenType));
					break;
				case FacetValuesType.MultiSelectList:
					((IMultiSelectFacetNavigationService)NavigationService)?.NavigateToFacet(new MultiSelectFacetInput(facetCellViewModel.Facet, _appliedFiltersQuery, isGrouped: false, screenType: ScreenType));
					break;
				case FacetValuesType.Range:
					((IRangeFacetNavigationService)NavigationService)?.NavigateToFacet(new RangeFacetInput(facetCellViewModel.Facet, _appliedFiltersQuery));
					break;
				case FacetValuesType.CheckBox:
					((ICheckBoxFacetNavigationService)NavigationService)?.NavigateToFacet(new CheckBoxFacetInput(facetCellViewModel.Facet, facetCellViewModel.FacetName, _appliedFiltersQuery));
					break;
			}
		}

		/// <summary>
		/// Notifies the command first so the CanExecute check inside FormatShowResultsButtonText
		/// reads the new state.
		/// </summary>
		private void UpdateShowResultsSection()
		{
			ShowSearchResultsCommand.NotifyCanExecuteChanged();
			FormatShowResultsButtonText();
			FormatNumberOfFiltersText();
			FormatTryAgainButton();
		}

		private void FormatTryAgainButton() => OnPropertyChanged(nameof(HasErrorWhileFetchingCounts));

		/// <summary>
		/// With 1234 results the plural title gets "1,234" (separator per current culture); with
		/// exactly 1 the singular title; with 0 and no error or loading, the plural title with 0.
		/// </summary>
		private void FormatShowResultsButtonText()
		{
			if (ShowSearchResultsCommand.CanExecute(null))
			{
				string number = $"{_numberOfSearchResults:n0}";
				ShowSearchResultsButtonTitle = _numberOfSearchResults > 1 ?
					string.Format(AppResources.ShowSearchResultsButtonTitlePlural, number) :
					AppResources.ShowSearchResultsButtonTitleSingular;
			}
			else if (ConnectionInProgress || HasErrorWhileFetchingCounts)
			{
				ShowSearchResultsButtonTitle = AppResources.ShowSearchResultsButtonTitleLoadingOrError;
			}
			else
			{
				ShowSearchResultsButtonTitle = string.Format(AppResources.ShowSearchResultsButtonTitlePlural, 0);
			}
			OnPropertyChanged(nameof(ShowSearchResultsButtonTitle));
		}

		/// <summary>
		/// Loading and normal both show the selected-filter count; only the label colour differs,
		/// while an error replaces the text.
		/// </summary>
		private void FormatNumberOfFiltersText()
		{
			if (HasErrorWhileFetchingCounts)
			{
				AppliedFiltersLabelColor = FacetedSearchViewModel.AppliedFiltersLabelColorState.Error;
				NumberOfSelectedFiltersText = AppResources.GenericErrorMessage;
			}
			else if (ConnectionInProgress)
			{
				AppliedFiltersLabelColor = FacetedSearchViewModel.AppliedFiltersLabelColorState.Loading;
				NumberOfSelectedFiltersText = NumberOfSelectedFilters == 1 ? AppResources.OneSelectedFilter : string.Format(AppResources.NumberOfSelectedFilters, NumberOfSelectedFilters);
			}
			else
			{
				AppliedFiltersLabelColor = FacetedSearchViewModel.AppliedFiltersLabelColorState.Normal;
				NumberOfSelectedFiltersText = NumberOfSelectedFilters == 1 ? AppResources.OneSelectedFilter : string.Format(AppResources.NumberOfSelectedFilters, NumberOfSelectedFilters);
			}

			OnPropertyChanged(nameof(AppliedFiltersLabelColor));
			OnPropertyChanged(nameof(NumberOfSelectedFiltersText));
			// ResetButtonTitle is derived from the filter count, so it is refreshed here too.
			OnPropertyChanged(nameof(ResetButtonTitle));
		}

		/// <summary>
		/// If the controlling cell is missing or has no applied values, its dependents are
		/// disabled; missing dependents are skipped.
		/// </summary>
		private void UpdateFacetsEnabledState()
		{
			var allFacets = Facets.SelectMany(group => group);

			foreach (var key in _facetDependencies.Keys)
			{
				var facet = allFacets.FirstOrDefault(vm => vm.Key == key);
				var isFacetSelected = facet?.AppliedValues.Any() == true;

				foreach (var dependentKey in _facetDependencies[key])
				{
					var dependentFacet = allFacets.FirstOrDefault(vm => vm.Key == dependentKey);
					if (dependentFacet != null)
					{
						dependentFacet.IsEnabled = isFacetSelected;
					}
				}
			}
		}
	}
}
