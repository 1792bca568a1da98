using BuyerBackend.State;
using RenleMex.BuyerApp.Core.Data;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.ViewModels.Home;
using RenleMex.BuyerApp.Core.ViewModels.Search;
using RenleMex.BuyerApp.Core.Views;
using Xunit;

namespace RenleMex.BuyerApp.Tests.Jobs
{
    /// <summary>The rules of home search, saved searches and deep links that the screens do not reach, through the screens' view models.</summary>
    [Collection(AppCollection.Name)]
    public class SearchJobsTests
    {
        private readonly AppFixture _fixture;

        public SearchJobsTests(AppFixture fixture) => _fixture = fixture;

        private User Trader => _fixture.Backend.UnderLock(s => s.Users.Single(u => u.Email == TestBackend.Trader));

        /// <summary>The home screen's model list offers only models there are; a make and model that no vehicle has leaves nothing to show or refine.</summary>
        [Fact]
        public async Task Home_AModelNoVehicleOfTheMakeHas_ShowsNoResults()
        {
            await _fixture.SignInAsync();
            var home = _fixture.Locator.CreateHomeScreenViewModel();
            home.NavigationService = Screen.Of<HomeScreenViewModel.INavigationService>(out _);
            home.ViewDidLoad();
            await Screen.Until(() => home.HomeViewState.CurrentState == ViewState.State.Content, "the home screen");
            home.OnMakeSelected(new SelectedFacet(HomeScreenViewModel.MakeKey, new[] { new SelectedFacet.Value("Ford", "Ford") }));
            await Screen.Until(() => home.SummarySearchResultsViewState.CurrentState != ViewState.State.Loading, "the count");

            // No Ford car is a Transit Custom (a van).
            home.OnModelSelected(new SelectedFacet(HomeScreenViewModel.ModelKey, new[] { new SelectedFacet.Value("Transit Custom", "Transit Custom") }));
            await Screen.Until(() => home.SummarySearchResultsViewState.CurrentState != ViewState.State.Loading, "the count");

            Assert.Equal(ViewState.State.NoContent, home.SummarySearchResultsViewState.CurrentState);
            Assert.Equal(AppResources.HomeSearchButtonNoResultsAvailableTitle, home.SearchButtonTitle);
            Assert.False(home.ViewSearchResultsCommand.CanExecute(null) || home.OpenMakeCommand.CanExecute(null));
        }

        /// <summary>A name saved on another device, which the app does not know, is refused by the server.</summary>
        [Fact]
        public async Task SaveSearch_ANameSavedElsewhere_IsRefusedByTheServer()
        {
            await _fixture.SignInAsync();
            await _fixture.Locator.CreateSavedSearchesViewModel().FetchSavedSearchesAsync();
            var save = _fixture.Locator.CreateSaveSearchViewModel();
            save.Input = new SaveSearchViewModel.SaveSearchInput { SearchQuery = new SearchQuery() };

            var elsewhere = new SavedSearch("ss-elsewhere", "Vans", "VehicleType=LCV", false);
            _fixture.Backend.UnderLock(s => Trader.SavedSearches.Add(elsewhere));
            try
            {
                save.SavedSearchName = "Vans";
                Assert.True(save.SaveSearchCommand.CanExecute(null));
                await save.SaveSearchAsync();
                Assert.Equal(AppResources.SaveSearchErrorNameConflict, save.ErrorText);
            }
            finally
            {
                _fixture.Backend.UnderLock(s => Trader.SavedSearches.Remove(elsewhere));
            }
        }

        /// <summary>A search link ending in a slash is not one the app handles (the screen test opens a handled one).</summary>
        [Fact]
        public async Task DeepLinks_ASearchLinkEndingInASlash_IsNotHandled()
        {
            await _fixture.SignInAsync();
            var handler = _fixture.Locator.DeepLinkHandler;
            Assert.False(handler.ShouldHandleUri(new Uri("https://www.vehicle-auctions.example/deeplink/search/")));
        }
    }
}
