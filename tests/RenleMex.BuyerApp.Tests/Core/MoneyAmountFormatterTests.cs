/*
 * Checks that whole amounts come out in pounds rounded to the unit with comma grouping even under
 * a French current culture, and that null gives an empty string from both formatters.
 */
using System.Globalization;
using RenleMex.BuyerApp.Core.Helpers;
using Xunit;

namespace RenleMex.BuyerApp.Tests.Core
{
    public class MoneyAmountFormatterTests
    {
        [Fact]
        public void WholeAmounts_RoundToPounds_WithInvariantGrouping_AndNothingShowsEmpty()
        {
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("fr-FR");
            try
            {
                // 12345.6 rounds up to 12,346 with no pence, and a culture-aware format under
                // fr-FR would group with a space instead of the comma.
                Assert.Equal("£12,346", MoneyAmountFormatter.FormatMoneyAmount(12345.6m));
                Assert.Equal(string.Empty, MoneyAmountFormatter.FormatMoneyAmount(null));
                Assert.Equal(string.Empty, MoneyAmountFormatter.FormatMoneyAmountWithDecimals(null));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
