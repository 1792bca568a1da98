/*
 * Formats a result count with grouping, so 1500 shows as "1,500"; zero and negative counts become
 * an empty string.
 */
namespace RenleMex.BuyerApp.Core.Helpers.RangeFormatter
{
    public static class RangeFormatterExtensions
    {
        public static string FormatCount(this RangeFormatter rangeFormatter, int count)
        {
            return count <= 0
                ? string.Empty
                : $"{count:n0}";
        }
    }
}
