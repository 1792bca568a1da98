/*
 * Drives one SearchQuery through filter and additional-query updates, a clone, key-based clearing
 * and a full clear, checking which parameters land in FilterQuery or AdditionalQuery and how
 * selected filters are counted.
 */
using RenleMex.BuyerApp.Core.Data;
using RenleMex.BuyerApp.Core.ViewModels.Search;
using Xunit;

namespace RenleMex.BuyerApp.Tests.Core
{
    public class SearchQueryTests
    {
        [Fact]
        public void FacetChoices_GoToTheFiltersOrTheFacetsParameters_AndSortAndTextOverrideAParameterOfTheirName()
        {
            var query = new SearchQuery { SortOptionKey = "PriceLowToHigh", FreeTextQuery = "golf" };
            query.UpdateFilterQuery("Make", new[] { "Ford", "BMW" });
            query.UpdateFilterQuery("Model", new string[0]);
            query.UpdateAdditionalQuery("Mileage", new[]
            {
                new AdditionalQuery("missingMileage", "False", "Exclude unknown", false),
                new AdditionalQuery("MileageWarranted", "True", "Warranted mileage only", true),
                new AdditionalQuery("sort", "Mileage", null, false),
            });

            // Model's empty choice adds no key, and MileageWarranted, the only query whose last
            // argument is true, goes to FilterQuery while the other two go to AdditionalQuery.
            Assert.Equal(new[] { "Make", "MileageWarranted" }, query.FilterQuery.Keys);
            // The query's own sort key replaces the "sort" value the Mileage facet sent, and the
            // free text is added under "q".
            Assert.Equal(new Dictionary<string, string> { ["missingMileage"] = "False", ["sort"] = "PriceLowToHigh", ["q"] = "golf" }, query.AdditionalQuery);
            Assert.Equal(3, query.NumberOfSelectedFilters);

            // The range screen sends its toggles back at their defaults with no value: both leave the query.
            var copy = query.Clone();
            copy.UpdateAdditionalQuery("Mileage", new[]
            {
                new AdditionalQuery("missingMileage", null, null, false),
                new AdditionalQuery("MileageWarranted", null, null, true),
            });
            Assert.Equal(new[] { "Make" }, copy.FilterQuery.Keys);
            Assert.Equal(new[] { "sort", "q" }, copy.AdditionalQuery.Keys);
            Assert.Equal(1, copy.NumberOfSelectedFilters);
            // The clone's update leaves the original's count at 3, so the two queries don't share
            // their collections.
            Assert.Equal(3, query.NumberOfSelectedFilters);

            query.UpdateWithKeys(new[] { "Mileage" });
            Assert.Empty(query.FilterQuery);
            Assert.Equal(1, query.NumberOfSelectedFilters);
            query.ClearAll();
            // After ClearAll the count drops to zero while HasValue stays true.
            Assert.True(query.NumberOfSelectedFilters == 0 && query.HasValue);
        }
    }
}
