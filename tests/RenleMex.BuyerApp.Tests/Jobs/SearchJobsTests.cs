using BuyerBackend.State;
using RenleMex.BuyerApp.Core.Data;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.ViewModels.Home;
using RenleMex.BuyerApp.Core.ViewModels.ProxyBids;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using RenleMex.BuyerApp.Core.ViewModels.Search;
using RenleMex.BuyerApp.Core.Views;
using RenleMex.BuyerApp.Core.Views.Navigation;
using Xunit;
using Tile = RenleMex.BuyerApp.Core.ViewModels.RalteMex.RalteMexDashboardTileViewModel.Type;

namespace RenleMex.BuyerApp.Tests.Jobs
{
    /// <summary>Home, account hub, vehicle search, saved searches and deep links, through the screens' view models.</summary>
    [Collection(AppCollection.Name)]
    public class SearchJobsTests
    {
        private readonly AppFixture _fixture;

        public SearchJobsTests(AppFixture fixture) => _fixture = fixture;

        private BackendState State => _fixture.Backend.State;

        private User Trader => State.Users.Single(u => u.Email == AppFixture.Trader);

        private T Read<T>(Func<T> read)
        {
            lock (State.Sync)
                return read();
        }

        /// <summary>How many vehicles on sale the stand-in holds that match.</summary>
        private int Count(Func<Lot, bool> match) => Read(() => State.Lots.Where(BackendState.IsOpen).Count(match));

        private Lot Lot(string vrm) => Read(() => State.LotByVrm(vrm));

        private static string ShowResultsTitle(int count) => count == 1
            ? AppResources.ShowSearchResultsButtonTitleSingular
            : string.Format(AppResources.ShowSearchResultsButtonTitlePlural, $"{count:n0}");

        private async Task<SearchResultsViewModel> OpenResultsAsync(SearchResultsInput input)
        {
            var results = _fixture.Locator.CreateSearchResultsViewModel();
            results.NavigationService = Screen.Of<SearchResultsViewModel.INavigationService>(out _);
            results.Input = input;
            await results.FetchFirstResultsPageAsync();
            return results;
        }

        /// <summary>What a facet screen hands back goes to the search screen, which counts again.</summary>
        private static async Task FinishAsync(FacetedSearchViewModel search, SelectedFacet selected)
        {
            search.OnFacetSelectionFinished(selected);
            await Screen.Until(() => !search.ConnectionInProgress, "the count");
        }

        [Fact]
        public async Task Home_ShowsTheCountForAMakeAndModel_SavedSearches_UpNextTiles_AndRecommendations()
        {
            await _fixture.SignInAsync();
            var home = _fixture.Locator.CreateHomeScreenViewModel();
            home.NavigationService = Screen.Of<HomeScreenViewModel.INavigationService>(out var screen);

            home.ViewDidLoad();
            await Screen.Until(() => home.HomeViewState.CurrentState == ViewState.State.Content, "the home screen");

            Assert.Equal(Read(() => Trader.SavedSearches.Select(s => s.Name).OrderBy(n => n).ToList()), home.SavedSearchCells.Select(c => c.Name));
            var upNext = Read(() => Trader.Tracked.Keys.Select(State.LotByVrm)
                .Where(l => l.Sale.Clocked && l.Sale.IsToday && l.Status is not ("withdrawn" or "sold")).Select(l => l.Vrm).OrderBy(v => v).ToList());
            Assert.NotEmpty(upNext);
            Assert.Equal(upNext, home.TrackedVehicleCells.Select(c => c.RegistrationNumber).OrderBy(v => v));
            Assert.Equal(ViewState.State.Content, home.TrackedVehiclesViewState.CurrentState);
            Assert.True(home.ShouldDisplayRecommendationsSection && home.RecommendedVehicleCells.Count > 1);
            Assert.All(home.RecommendedVehicleCells, c => Assert.False(Read(() => Trader.Tracked.ContainsKey(c.RegistrationNumber))));

            home.OnMakeSelected(new SelectedFacet(HomeScreenViewModel.MakeKey, new[] { new SelectedFacet.Value("Ford", "Ford") }));
            await Screen.Until(() => home.SummarySearchResultsViewState.CurrentState != ViewState.State.Loading, "the count");
            var fords = Count(l => l.VehicleType == "Car" && l.Make == "Ford");
            Assert.Equal(fords > 1 ? string.Format(AppResources.HomeSearchButtonCarPlural, fords) : AppResources.HomeSearchButtonCarSingular, home.SearchButtonTitle);
            Assert.Equal("Ford", home.MakeText);
            Assert.True(home.OpenModelCommand.CanExecute(null));

            home.ViewSearchResultsCommand.Execute(null);
            var results = await OpenResultsAsync(screen.Arg<SearchResultsInput>("NavigateToSearchResults"));
            Assert.Equal($"{fords:n0}", results.TotalResults);

            // No Ford car is a Transit Custom (a van): nothing to show, and nothing to refine.
            home.OnModelSelected(new SelectedFacet(HomeScreenViewModel.ModelKey, new[] { new SelectedFacet.Value("Transit Custom", "Transit Custom") }));
            await Screen.Until(() => home.SummarySearchResultsViewState.CurrentState != ViewState.State.Loading, "the count");
            Assert.Equal(ViewState.State.NoContent, home.SummarySearchResultsViewState.CurrentState);
            Assert.Equal(AppResources.HomeSearchButtonNoResultsAvailableTitle, home.SearchButtonTitle);
            Assert.False(home.ViewSearchResultsCommand.CanExecute(null) || home.OpenMakeCommand.CanExecute(null));
        }

        [Fact]
        public async Task AccountHub_ShowsTheCountsOfTheAccount()
        {
            await _fixture.SignInAsync();
            var hub = _fixture.Locator.CreateRalteMexViewModel();

            await hub.FetchRalteMexValues();

            RalteMexDashboardTileViewModel TileOf(Tile type) => hub.DashboardTiles.Single(t => t.TileType == type);
            var user = Trader;
            Assert.Equal($"{Read(() => user.Tracked.Count)}", TileOf(Tile.Tracked).TileCount);
            Assert.Equal($"{Read(() => State.Purchases.Count(p => p.User == user))}", TileOf(Tile.Purchases).TileCount);
            var unpaid = Read(() => State.Invoices.Count(i => i.User == user && i.Type == "vehicle" && !i.Paid));
            Assert.Equal(unpaid == 1 ? AppResources.RalteMexPurchasesInfoSingular : string.Format(AppResources.RalteMexPurchasesInfoPlural, unpaid), TileOf(Tile.Purchases).TileInfo);
            Assert.Equal($"{Read(() => State.Claims.Count(c => c.Purchase.User == user && c.CompletionStatus != "completed"))}", TileOf(Tile.Claims).TileCount);
            Assert.Equal(string.Format(AppResources.RalteMexSundryInfo, Read(() => State.Invoices.Count(i => i.User == user && i.Type == "sundry" && !i.Paid))), TileOf(Tile.Sundry).TileInfo);
            Assert.All(hub.DashboardTiles, t => Assert.False(t.CountsLoading || t.HasError));
        }

        [Fact]
        public async Task SearchByVrmOrFreeText_OpensTheVehicleOrTheResults_ThenEditFilters()
        {
            await _fixture.SignInAsync();
            var search = _fixture.Locator.CreateSearchVehicleViewModel();
            search.NavigationService = Screen.Of<SearchVehicleViewModel.INavigationService>(out var screen);

            var vrm = Read(() => State.Sales.Single(s => s.Code == "NTH-P2").Lots[0].Vrm);
            search.SearchBarText = $" {vrm.ToLowerInvariant()} ";
            await search.SearchButtonTappedAsync();
            Assert.Equal(vrm, screen.Arg<VehicleDetailsViewInput>("NavigateToVehicleDetails").RegistrationNumber);

            search.SearchBarText = "Ford";
            await search.SearchButtonTappedAsync();
            var results = await OpenResultsAsync(screen.Arg<SearchResultsInput>("NavigateToSearchResults"));
            Assert.Equal($"{Count(l => l.Description.Contains("Ford"))}", results.TotalResults);
            Assert.All(results.VehicleList, v => Assert.Equal("Ford", Lot(v.RegistrationNumber).Make));

            // Edit filters narrows the text search to hatchbacks, and the results follow.
            Assert.True(results.ShouldDisplayFilterButton);
            var resultsScreen = (Screen)(object)results.NavigationService;
            results.FilterButtonCommand.Execute(null);
            var edit = _fixture.Locator.CreateEditFiltersViewModel(resultsScreen.Arg<EditFiltersInput>("NavigateToEditFilters"));
            edit.NavigationService = Screen.Of<EditFiltersViewModel.INavigationService>(out var editScreen);
            edit.ViewDidLoad();
            await Screen.Until(() => edit.Facets.Any() && !edit.ConnectionInProgress, "the filters");
            edit.OnFacetSelectionFinished(new SelectedFacet("BodyType", new[] { new SelectedFacet.Value("Hatchback", "Hatchback") }));
            await Screen.Until(() => !edit.ConnectionInProgress, "the count");
            var hatchbacks = Count(l => l.Description.Contains("Ford") && l.BodyType == "Hatchback");
            Assert.Equal(ShowResultsTitle(hatchbacks), edit.ShowSearchResultsButtonTitle);
            Assert.Equal(AppResources.OneSelectedFilter, edit.NumberOfSelectedFiltersText);

            edit.ShowSearchResultsCommand.Execute(null);
            results.OnFiltersApplied(editScreen.Arg<SearchResultsInput>("NavigateToSearchResults"), edit.RangeFacetDisplayValues);
            await Screen.Until(() => results.ViewState.CurrentState == ViewState.State.Content, "the results");
            Assert.Equal($"{hatchbacks}", results.TotalResults);
            Assert.All(results.VehicleList, v => Assert.Equal("Hatchback", Lot(v.RegistrationNumber).BodyType));
        }

        [Fact]
        public async Task SearchByText_ThatNothingMatches_SaysSo()
        {
            await _fixture.SignInAsync();
            var search = _fixture.Locator.CreateSearchVehicleViewModel();
            search.NavigationService = Screen.Of<SearchVehicleViewModel.INavigationService>(out var screen);

            search.SearchBarText = "Lamborghini";
            await search.SearchButtonTappedAsync();

            Assert.Equal(AppResources.NoVehiclesMatchTheSearchText, search.ErrorMessage);
            Assert.Empty(screen.Calls);
        }

        [Fact]
        public async Task Facets_MultiSelectRangeAndCheckBox_NarrowTheCount_ThenShowTheResults()
        {
            await _fixture.SignInAsync();
            var search = _fixture.Locator.CreateFacetedSearchViewModel();
            search.NavigationService = Screen.Of<FacetedSearchViewModel.INavigationService>(out var screen);
            await search.FetchFacetsIfNeededAsync();
            await search.FetchSummaryResultsAsync();
            FacetCellViewModel Cell(string key) => search.Facets.SelectMany(g => g).Single(c => c.Key == key);
            Assert.Equal(ShowResultsTitle(Count(l => true)), search.ShowSearchResultsButtonTitle);
            Assert.False(Cell("Model").IsEnabled);

            // Multi-select: two makes.
            search.SelectedFacet = Cell("Make");
            var makes = _fixture.Locator.CreateMultiSelectFacetViewModel(screen.Arg<MultiSelectFacetInput>("NavigateToFacet"));
            makes.NavigationService = Screen.Of<MultiSelectFacetViewModel.INavigationService>(out var makesScreen);
            await makes.FetchFacetValuesAsync();
            makes.SelectedItem = makes.FacetValues.Single(v => v.Name == "Nissan");
            makes.SelectedItem = makes.FacetValues.Single(v => v.Name == "Volkswagen");
            makes.DoneTappedCommand.Execute(null);
            await FinishAsync(search, makesScreen.Arg<SelectedFacet>("DismissScreenWithSelectedFacet"));
            Func<Lot, bool> chosen = l => l.Make is "Nissan" or "Volkswagen";
            Assert.Equal("Nissan, Volkswagen", Cell("Make").AppliedValuesText);
            Assert.True(Cell("Model").IsEnabled);
            Assert.Equal(ShowResultsTitle(Count(chosen)), search.ShowSearchResultsButtonTitle);

            // The make screen again: every make is offered, the two chosen ones ticked.
            search.SelectedFacet = Cell("Make");
            var again = _fixture.Locator.CreateMultiSelectFacetViewModel(screen.Arg<MultiSelectFacetInput>("NavigateToFacet"));
            await again.FetchFacetValuesAsync();
            Assert.Equal(Read(() => State.Lots.Where(BackendState.IsOpen).Select(l => l.Make).Distinct().Count()), again.FacetValues.Count);
            Assert.Equal(new[] { "Nissan", "Volkswagen" }, again.FacetValues.Where(v => v.IsSelected).Select(v => v.Name));

            // Range: mileage up to 40,000, picked on the single-select list of the range's end;
            // vehicles of unknown mileage stay in unless the toggle leaves them out.
            search.SelectedFacet = Cell("Mileage");
            var mileage = _fixture.Locator.CreateRangeFacetViewModel();
            mileage.Input = screen.Arg<RangeFacetInput>("NavigateToFacet");
            mileage.NavigationService = Screen.Of<RangeFacetViewModel.INavigationService>(out var mileageScreen);
            await mileage.FetchFacetValuesAsync();
            Assert.Equal(AppResources.Any, mileage.FacetValues[1].RightLabel);
            mileage.SelectedItem = mileage.FacetValues[1];
            var to = _fixture.Locator.CreateSingleSelectFacetViewModel();
            to.Input = mileageScreen.Arg<SingleSelectFacetInput>("NavigateToFacet");
            to.NavigationService = Screen.Of<SingleSelectFacetViewModel.INavigationService>(out var toScreen);
            to.ViewDidLoad();
            to.ItemTappedCommand.Execute(to.FacetValues.Single(v => v.Name == "40,000 miles"));
            to.DoneCommand.Execute(null);
            var picked = toScreen.Calls.Last().Args;
            mileage.OnValueSelected((string)picked[0], (IReadOnlyDictionary<string, string>)picked[1]);
            Assert.Equal("0 miles", mileage.FacetValues[0].SelectedValue);
            mileage.DoneTappedCommand.Execute(null);
            await FinishAsync(search, mileageScreen.Arg<SelectedFacet>("DismissScreenWithSelectedFacet"));
            chosen = l => l.Make is "Nissan" or "Volkswagen" && (l.Mileage ?? 0) <= 40000;
            Assert.Equal("0 miles - 40,000 miles", Cell("Mileage").AppliedValuesText);
            Assert.Equal(string.Format(AppResources.NumberOfSelectedFilters, 2), search.NumberOfSelectedFiltersText);
            Assert.Equal(ShowResultsTitle(Count(chosen)), search.ShowSearchResultsButtonTitle);

            // Checkbox: vehicles with a battery health report.
            var battery = Cell("HasBatteryHealthReport");
            Assert.Equal(AppResources.BatteryGradeFilterName, battery.FacetName);
            search.SelectedFacet = battery;
            var checkBox = _fixture.Locator.CreateCheckBoxFacetViewModel(screen.Arg<CheckBoxFacetInput>("NavigateToFacet"));
            checkBox.NavigationService = Screen.Of<CheckBoxFacetViewModel.INavigationService>(out var checkBoxScreen);
            checkBox.ViewDidLoad();
            await Screen.Until(() => checkBox.ViewState.CurrentState == ViewState.State.Content, "the checkbox");
            Assert.Equal($"{Count(l => chosen(l) && l.FuelType == "Electric")}", checkBox.FacetCount);
            checkBox.FacetTappedCommand.Execute(null);
            checkBox.DoneTappedCommand.Execute(null);
            await FinishAsync(search, checkBoxScreen.Arg<SelectedFacet>("DismissScreenWithSelectedFacet"));
            chosen = l => l.Make is "Nissan" or "Volkswagen" && (l.Mileage ?? 0) <= 40000 && l.FuelType == "Electric";
            Assert.Equal(string.Format(AppResources.NumberOfSelectedFilters, 3), search.NumberOfSelectedFiltersText);
            Assert.Equal(ShowResultsTitle(Count(chosen)), search.ShowSearchResultsButtonTitle);

            search.ShowSearchResultsCommand.Execute(null);
            var results = await OpenResultsAsync(screen.Arg<SearchResultsInput>("NavigateToSearchResults"));
            Assert.Equal($"{Count(chosen)}", results.TotalResults);
            Assert.All(results.VehicleList, v => Assert.True(chosen(Lot(v.RegistrationNumber))));
        }

        [Fact]
        public async Task Results_PageToTheEnd_AndSortByPrice()
        {
            await _fixture.SignInAsync();
            var search = _fixture.Locator.CreateFacetedSearchViewModel();
            search.NavigationService = Screen.Of<FacetedSearchViewModel.INavigationService>(out var screen);
            await search.FetchSummaryResultsAsync();
            search.ShowSearchResultsCommand.Execute(null);

            var results = await OpenResultsAsync(screen.Arg<SearchResultsInput>("NavigateToSearchResults"));
            var all = Count(l => true);
            Assert.Equal(string.Format(AppResources.SearchResultsHeaderLabelPlural, $"{all:n0}"), results.HeaderLeftLabelText);
            Assert.Equal(20, results.VehicleList.Count);
            while (!results.HasLoadedAllVehicles)
                await results.FetchNextPageAsync();
            Assert.Equal(all, results.VehicleList.Select(v => v.RegistrationNumber).Distinct().Count());

            results.SortOptionSelectedCommand.Execute(results.SortOptions.Single(o => o.Key == "PriceHighToLow"));
            await Screen.Until(() => results.ViewState.CurrentState == ViewState.State.Content, "the sorted results");
            Assert.True(results.SortOptions.Single(o => o.Key == "PriceHighToLow").IsChecked);
            var prices = results.VehicleList.Select(v => Lot(v.RegistrationNumber).CapClean ?? 0).ToList();
            Assert.Equal(prices.OrderByDescending(p => p), prices);
            Assert.Equal(Read(() => State.Lots.Where(BackendState.IsOpen).Max(l => l.CapClean)), prices[0]);

            // Back to the default order, which later searches reuse.
            results.SortOptionSelectedCommand.Execute(results.SortOptions.Single(o => o.Key == "SaleDate"));
            await Screen.Until(() => results.ViewState.CurrentState == ViewState.State.Content, "the results");
        }

        [Fact]
        public async Task SavedSearches_SaveListRunAndDelete()
        {
            await _fixture.SignInAsync();
            var tabs = _fixture.Locator.CreateTabbedSearchViewModel();
            var list = _fixture.Locator.CreateSavedSearchesViewModel();
            list.NavigationService = Screen.Of<SavedSearchesViewModel.INavigationService>(out var listScreen);
            await list.FetchSavedSearchesAsync();

            var query = new SearchQuery { SortOptionKey = "PriceLowToHigh" };
            query.UpdateFilterQuery("Make", new[] { "Ford", "BMW" });
            var save = _fixture.Locator.CreateSaveSearchViewModel();
            save.NavigationService = Screen.Of<SaveSearchViewModel.INavigationService>(out var saveScreen);
            save.Input = new SaveSearchViewModel.SaveSearchInput { SearchQuery = query };
            save.SavedSearchName = "Fords and BMWs";
            save.SaveSearchCommand.Execute(null);
            await Screen.Until(() => saveScreen.Went("DismissScreenWithSaveSearchStatus"), "the save");

            var names = Read(() => Trader.SavedSearches.Select(s => s.Name).OrderBy(n => n).ToList());
            Assert.Contains("Fords and BMWs", names);
            Assert.Equal(names, list.SavedSearches.Select(c => c.Name));
            Assert.Equal($"{AppResources.TabbedSearchSavedSearches} ({names.Count})", tabs.Tabs[1]);

            // Run it: the results are the search's makes, and it can't be saved again.
            var cell = list.SavedSearches.Single(c => c.Name == "Fords and BMWs");
            list.ItemTappedCommand.Execute(cell);
            var results = await OpenResultsAsync(listScreen.Arg<SearchResultsInput>("NavigateToSearchResults"));
            Assert.Equal($"{Count(l => l.Make is "Ford" or "BMW")}", results.TotalResults);
            Assert.All(results.VehicleList, v => Assert.Contains(Lot(v.RegistrationNumber).Make, new[] { "Ford", "BMW" }));
            Assert.False(results.SaveSearchCommand.CanExecute(null));

            cell.DeleteCommand.Execute(null);
            Assert.DoesNotContain(list.SavedSearches, c => c.Name == "Fords and BMWs");
            await Screen.Until(() => Read(() => Trader.SavedSearches.All(s => s.Name != "Fords and BMWs")), "the delete");
        }

        /// <summary>A name already saved is refused: on the form when the app knows it (in any case and spacing), by the server when it was saved on another device.</summary>
        [Fact]
        public async Task SaveSearch_ARepeatedName_IsRefused()
        {
            await _fixture.SignInAsync();
            await _fixture.Locator.CreateSavedSearchesViewModel().FetchSavedSearchesAsync();
            var save = _fixture.Locator.CreateSaveSearchViewModel();
            save.Input = new SaveSearchViewModel.SaveSearchInput { SearchQuery = new SearchQuery() };
            save.SavedSearchName = " ford HATCHBACKS ";
            Assert.Equal(AppResources.SaveSearchErrorNameConflict, save.ErrorText);
            Assert.False(save.SaveSearchCommand.CanExecute(null));

            var elsewhere = new SavedSearch("ss-elsewhere", "Vans", "VehicleType=LCV", false);
            lock (State.Sync)
                Trader.SavedSearches.Add(elsewhere);
            try
            {
                save.SavedSearchName = "Vans";
                Assert.True(save.SaveSearchCommand.CanExecute(null));
                await save.SaveSearchAsync();
                Assert.Equal(AppResources.SaveSearchErrorNameConflict, save.ErrorText);
            }
            finally
            {
                lock (State.Sync)
                    Trader.SavedSearches.Remove(elsewhere);
            }
        }

        [Fact]
        public async Task DeepLinksAndNotificationTaps_OpenTheSearchResults_UpNext_OrTheSuspendedBid()
        {
            await _fixture.SignInAsync();
            var handler = _fixture.Locator.DeepLinkHandler;
            var link = new Uri("https://www.vehicle-auctions.example/deeplink/search?Make=BMW&Make=Audi");
            Assert.False(handler.ShouldHandleUri(new Uri("https://www.vehicle-auctions.example/deeplink/search/")));
            Assert.True(handler.ShouldHandleUri(link));

            handler.HandleUrl(link);
            var input = (SearchResultsInput)_fixture.CallsTo("NavigateToSearchResults").Last()[0];
            Assert.Equal(AppConfigurationUrl() + "?Make=BMW&Make=Audi", input.Url);
            var results = await OpenResultsAsync(input);
            Assert.Equal($"{Count(l => l.Make is "BMW" or "Audi")}", results.TotalResults);
            Assert.All(results.VehicleList, v => Assert.Contains(Lot(v.RegistrationNumber).Make, new[] { "BMW", "Audi" }));

            var upNextTaps = _fixture.CallsTo("NavigateToUpNext").Count();
            handler.HandleUpNextNotificationResponse();
            Assert.Equal(upNextTaps + 1, _fixture.CallsTo("NavigateToUpNext").Count());
            handler.HandleSuspendedBidNotificationResponse("AB12 CDE");
            Assert.Equal("AB12 CDE", ((ProxyBidsViewModel.Input)_fixture.CallsTo("NavigateToSuspendedBid").Last()[0]).SuspendedBidVrm);
        }

        private static string AppConfigurationUrl() => RenleMex.BuyerApp.Core.Configuration.AppConfiguration.Current.DeepLinkSearchResultsUrl;
    }
}
