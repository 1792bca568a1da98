/*
 * Turns nullable decimal amounts into currency strings prefixed with the localized unit; null
 * gives an empty string.
 */
using RenleMex.BuyerApp.Core.Resx;
using System.Globalization;

namespace RenleMex.BuyerApp.Core.Helpers
{
    public static class MoneyAmountFormatter
    {
        public static string FormatMoneyAmount(this decimal? input)
        {
            if (input == null)
            {
                return string.Empty;
            }

            // The invariant culture fixes comma grouping and no decimals whatever the device
            // locale, so 1234.4 becomes the prefix followed by "1,234".
            return string.Format(CultureInfo.InvariantCulture, "{0}{1:n0}", AppResources.PriceRangeUnitOfMeasure, input);
        }

        public static string FormatMoneyAmountWithDecimals(decimal? input)
        {
            if (input == null)
            {
                return string.Empty;
            }

            // This uses the current culture, not the invariant one, and shows two decimals: 1234.5
            // gives "1,234.50" under English.
            return string.Format("{0}{1:n2}", AppResources.PriceRangeUnitOfMeasure, input);
        }
    }
}
