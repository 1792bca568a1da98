/*
 * Runs the faceted search, range facet, multi-select facet and saved-search view models against
 * the fixture's backend. Each test signs in first and swaps navigation services for recording
 * Screen proxies, so the input a screen navigates with can be handed to the next view model.
 * Expected counts come from the backend's open lots read under its lock, so they follow whatever
 * data it holds.
 */
using BuyerBackend.State;
using RenleMex.BuyerApp.Core.Data;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.ViewModels.Search;
using RenleMex.BuyerApp.Core.Views.Navigation;
using RenleMex.BuyerApp.Tests.Jobs;
using Xunit;

namespace RenleMex.BuyerApp.Tests.Core
{
    /// <summary>Branches of the facet and saved-search screens that the search jobs rest on.</summary>
    [Collection(AppCollection.Name)]
    public class SearchViewModelsTests
    {
        private readonly AppFixture _fixture;

        public SearchViewModelsTests(AppFixture fixture) => _fixture = fixture;

        /// <summary>
        /// Counts the open lots matching the predicate inside the backend's lock, giving the number
        /// the app should show for that filter.
        /// </summary>
        private int Count(Func<Lot, bool> match) => _fixture.Backend.UnderLock(s => s.Lots.Where(BackendState.IsOpen).Count(match));

        /// <summary>
        /// The facets are fetched before returning so Cell has facet groups to search.
        /// </summary>
        private async Task<(FacetedSearchViewModel, Screen)> OpenSearchAsync()
        {
            await _fixture.SignInAsync();
            var search = _fixture.Locator.CreateFacetedSearchViewModel();
            search.NavigationService = Screen.Of<FacetedSearchViewModel.INavigationService>(out var screen);
            await search.FetchFacetsIfNeededAsync();
            return (search, screen);
        }

        /// <summary>
        /// Flattens the facet groups; Single throws if the key is absent or repeated.
        /// </summary>
        private static FacetCellViewModel Cell(FacetedSearchViewModel search, string key) => search.Facets.SelectMany(g => g).Single(c => c.Key == key);

        private static async Task FinishAsync(FacetedSearchViewModel search, SelectedFacet selected)
        {
            search.OnFacetSelectionFinished(selected);
            // The selection starts a count request, and waiting until it ends stops the assertions
            // reading the previous count.
            await Screen.Until(() => !search.ConnectionInProgress, "the count");
        }

        private static SelectedFacet Chosen(string key, params string[] values) => new(key, values.Select(v => new SelectedFacet.Value(v, v)).ToList());

        [Fact]
        public async Task RangeFacet_ShowsTheAppliedRangeAndToggle_OffersStartsUpToTheEnd_AndClears()
        {
            var (search, screen) = await OpenSearchAsync();
            // Applies a 2,000 to 10,000 price range together with the exclude-unknown toggle, so
            // the range screen opens with both set.
            await FinishAsync(search, new SelectedFacet("CapCleanPrice", new[] { new SelectedFacet.Value("£ 2,000 - £ 10,000", "2000..10000") },
                new[] { new AdditionalQuery("awaitingAppraisal", "False", AppResources.RangeFacetExcludeUnknown, false) }));
            search.SelectedFacet = Cell(search, "CapCleanPrice");
            var price = _fixture.Locator.CreateRangeFacetViewModel();
            // Selecting the cell makes the search navigate, and the input it passed is handed to
            // the range view model as the screen would hand it.
            price.Input = screen.Arg<RangeFacetInput>("NavigateToFacet");
            price.NavigationService = Screen.Of<RangeFacetViewModel.INavigationService>(out var priceScreen);
            await price.FetchFacetValuesAsync();

            // The start row counts lots from 2000 inclusive up to 10000 exclusive, the chosen end.
            Assert.Equal($"£ 2,000 ({Count(l => l.CapClean is >= 2000 and < 10000)})", price.FacetValues[0].RightLabel);
            Assert.Equal("£ 10,000", price.FacetValues[1].SelectedValue);
            Assert.False(price.FooterToggleViewModels.Single(t => t.QueryKey == "awaitingAppraisal").ToggleState);

            // Each start up to the chosen end counts the vehicles from it to that end.
            price.SelectedItem = price.FacetValues[0];
            var starts = priceScreen.Arg<SingleSelectFacetInput>("NavigateToFacet");
            Assert.Equal(new[] { "£ 0", "£ 2,000", "£ 5,000" }, starts.ViewModels.Select(s => s.Name));
            // For each offered start of 0, 2000 and 5000, the expected count runs from that start
            // up to but not including 10000. No start at or past the end is listed.
            Assert.Equal(new[] { 0, 2000, 5000 }.Select(from => $"{Count(l => l.CapClean >= from && l.CapClean < 10000)}"), starts.ViewModels.Select(s => s.Count));
            Assert.True(starts.ViewModels[1].IsSelected);

            // "Any" start while an end is set starts at the first step; clearing leaves any price.
            price.OnValueSelected(null, starts.Extras);
            Assert.Equal("£ 0", price.FacetValues[0].SelectedValue);
            price.ClearFacetsCommand.Execute(null);
            Assert.Equal(AppResources.Any, price.FacetValues[0].RightLabel);
            price.DoneTappedCommand.Execute(null);
            // Done sends the result through DismissScreenWithSelectedFacet, and it is applied to
            // the search like any other selection.
            await FinishAsync(search, priceScreen.Arg<SelectedFacet>("DismissScreenWithSelectedFacet"));

            // Only the toggle stays: vehicles awaiting appraisal are left out.
            Assert.Equal(AppResources.RangeFacetExcludeUnknown, Cell(search, "CapCleanPrice").AppliedValuesText);
            // With the range cleared, the button counts every open lot that has a CAP clean value.
            Assert.Equal(string.Format(AppResources.ShowSearchResultsButtonTitlePlural, Count(l => l.CapClean != null)), search.ShowSearchResultsButtonTitle);
        }

        [Fact]
        public async Task MultiSelectFacet_SortsByCountOrName_AndANewMakeClearsTheModels()
        {
            var (search, screen) = await OpenSearchAsync();
            search.SelectedFacet = Cell(search, "Make");
            var input = screen.Arg<MultiSelectFacetInput>("NavigateToFacet");
            Assert.Equal(new[] { "Alphabetically", "Count" }, input.SortOptions);
            var makes = _fixture.Locator.CreateMultiSelectFacetViewModel(input);
            await makes.FetchFacetValuesAsync();

            makes.ApplySortCommand.Execute(makes.SortOptions.Single(o => o.Key == "Count"));
            var counts = makes.FacetValues.Select(v => int.Parse(v.Count)).ToList();
            Assert.Equal(counts.OrderByDescending(c => c), counts);
            makes.ApplySortCommand.Execute(makes.SortOptions.Single(o => o.Key == "Alphabetically"));
            Assert.Equal(makes.FacetValues.Select(v => v.Name).OrderBy(n => n), makes.FacetValues.Select(v => v.Name));

            await FinishAsync(search, Chosen("Make", "Ford"));
            await FinishAsync(search, Chosen("Model", "Focus"));
            Assert.Equal("Focus", Cell(search, "Model").AppliedValuesText);
            // Choosing another make resets Model to all, and the button counts only BMW lots.
            await FinishAsync(search, Chosen("Make", "BMW"));
            Assert.Equal(AppResources.FilterSelectionAll, Cell(search, "Model").AppliedValuesText);
            Assert.Equal(string.Format(AppResources.ShowSearchResultsButtonTitlePlural, Count(l => l.Make == "BMW")), search.ShowSearchResultsButtonTitle);
        }

        [Fact]
        public async Task DeletingASavedSearchGoneFromTheServer_PutsItBackInNameOrder_AndSaysSo()
        {
            await _fixture.SignInAsync();
            var trader = _fixture.Backend.UnderLock(s => s.Users.Single(u => u.Email == TestBackend.Trader));
            // The saved search is added only on the backend and removed after the list is fetched,
            // so the app lists it while the server no longer has it.
            var gone = new SavedSearch("ss-gone", "Estates", "BodyType=Estate", false);
            _fixture.Backend.UnderLock(s => trader.SavedSearches.Add(gone));
            var list = _fixture.Locator.CreateSavedSearchesViewModel();
            await list.FetchSavedSearchesAsync();
            var names = list.SavedSearches.Select(c => c.Name).ToList();
            Assert.True(names.Count > 1);
            _fixture.Backend.UnderLock(s => trader.SavedSearches.Remove(gone));

            list.SavedSearches.Single(c => c.Name == "Estates").DeleteCommand.Execute(null);
            await Screen.Until(() => list.ShouldDisplayErrorSnackbar, "the error");

            // The failed delete shows the snackbar and leaves the names exactly as before, in the
            // same order.
            Assert.Equal(names, list.SavedSearches.Select(c => c.Name));
        }
    }
}
