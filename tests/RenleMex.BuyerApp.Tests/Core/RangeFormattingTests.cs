/*
 * Exercises the range-facet formatters and the facet cell view models directly, with no backend:
 * the facet key picks a range type, whose formatter labels a step and whose maximum closes an
 * open-ended query. Counts of zero and missing steps render empty. Facet cells sum up what is
 * chosen from the selected values and the additional queries handed to Update.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Data;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Helpers.RangeFormatter;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.ViewModels.Search;
using RenleMex.BuyerApp.Core.Views.Navigation;
using Xunit;

namespace RenleMex.BuyerApp.Tests.Core
{
    /// <summary>The labels and query values of range steps, and the labels of facet values and facet cells (a few chosen values joined, and a range's own labels, are the search tests').</summary>
    public class RangeFormattingTests
    {
        /// <summary>
        /// Columns are the facet key, step start, unit for both ends, step end, then the expected
        /// labels and query. A To of 0 is an open end: the label shows the 30000 passed to
        /// FormatToValue with a plus, while the query takes the type's own maximum, 9000000 for
        /// price and 99 for month ages.
        /// </summary>
        [Theory]
        [InlineData("CapCleanPrice", 5000, "", 0, "£ 5,000", "£ 30,000+", "5000..9000000")]
        [InlineData("mileage", 10000, "mi", 20000, "10,000 miles", "20,000 miles", "10000mi..20000mi")]
        [InlineData("DateRegistered", 1, "year", 3, "1 years", "3 years", "1year..3year")]
        [InlineData("DateRegistered", 6, "month", 0, "6 months", "30,000+ months", "6month..99month")]
        [InlineData("Doors", 2, "dr", 5, "2dr", "5dr", "2dr..5dr")]
        public void RangeStep_IsLabelledByItsFacetsType_AndAnOpenEndTakesTheMaximum(string key, int from, string unit, int to, string fromLabel, string toLabel, string query)
        {
            var type = RangeFacetTypeFactory.GetRangeFacetType(key);
            var step = new RangeStep { From = from, FromUnit = unit, To = to, ToUnit = unit, Count = 3 };
            var formatter = type.GetFormatter();

            Assert.Equal(fromLabel, formatter.FormatFromValue(step));
            Assert.Equal(toLabel, formatter.FormatToValue(step, 30000));
            Assert.Equal(query, $"{step.FormatFromQuery()}..{step.FormatToQuery(type.GetMaximumValue())}");
            // A default step sits before the tested one, so the lookup has to match on the
            // identifiable string rather than take the first entry.
            Assert.Same(step, new RangeFacetValues { AvailableOptions = new[] { new RangeStep(), step } }.FindRangeStepByIdentifiableString(step.ToIdentifiableString()));
        }

        [Fact]
        public void Counts_NoValue_AndNoStep_ShowNothing()
        {
            var formatter = RangeFacetType.Mileage.GetFormatter();

            // A zero count shows as empty rather than "0", and non-zero counts get comma grouping.
            Assert.Equal("", formatter.FormatCount(0));
            Assert.Equal("12,345", formatter.FormatCount(12345));
            Assert.Equal("", formatter.FormatFromValue(null));
            Assert.Null(new RangeFacetValues { AvailableOptions = new List<RangeStep>() }.FindRangeStepByIdentifiableString(null));
        }

        [Fact]
        public void FacetValuesAndCells_ShowNoneAnyAllOrHowManyAreChosen()
        {
            // An empty description is named with the no-value resource, not left blank.
            var none = new MultiSelectFacetValueCellViewModel(new FacetItemValue { Description = "", Count = 12345 });
            Assert.Equal((AppResources.FacetValueNone, "12,345"), (none.Name, none.Count));

            var make = new FacetCellViewModel(new Facet { Key = "Make", Label = "Make", RawType = "multiselectlist" });
            Assert.Equal(("Make", AppResources.FilterSelectionAll), (make.FacetName, make.AppliedValuesText));
            // With four makes chosen the text switches to the multiple-selection format with the
            // count instead of listing names.
            make.Update(new[] { "Audi", "BMW", "Ford", "Kia" }.Select(m => new SelectedFacet.Value(m, m)).ToList(), null);
            Assert.Equal(string.Format(AppResources.FilterSelectionMultiple, 4), make.AppliedValuesText);

            var mileage = new FacetCellViewModel(new Facet { Key = "Mileage", Label = "Mileage", RawType = "range" });
            Assert.Equal(AppResources.Any, mileage.AppliedValuesText);
            // The second query has no value and no label, so only the first's label shows, and the
            // cell is highlighted.
            mileage.Update(null, new[] { new AdditionalQuery("missingMileage", "False", AppResources.RangeFacetExcludeUnknown, false), new AdditionalQuery("MileageWarranted", null, null, true) });
            Assert.True(mileage.ShouldHighlightAppliedValuesLabel);
            Assert.Equal(AppResources.RangeFacetExcludeUnknown, mileage.AppliedValuesText);

            var battery = new Facet { Key = "HasBatteryHealthReport", Label = "Battery health report", RawType = "checkbox" };
            // The name from GetNewFacetName replaces the facet's own label for the battery health
            // checkbox.
            Assert.Equal(AppResources.BatteryGradeFilterName, new FacetCellViewModel(battery, battery.GetNewFacetName()).FacetName);
        }
    }
}
