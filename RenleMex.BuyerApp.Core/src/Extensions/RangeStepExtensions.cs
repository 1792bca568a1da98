/*
 * Encodes range steps as underscore-joined strings, finds them again among a facet's available
 * options, and formats each end of a step as a query value.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using System.Linq;

namespace RenleMex.BuyerApp.Core.Extensions
{
    public static class RangeStepExtensions
    {
        public static string ToIdentifiableString(this RangeStep rangeStep) => $"{rangeStep.From}_{rangeStep.FromUnit}_{rangeStep.To}_{rangeStep.ToUnit}";

        /// <summary>
        /// Splits the string on '_' and matches all four parts against each option's From,
        /// FromUnit, To and ToUnit. Null input or no match gives null, and fewer than four parts
        /// throws, so units containing '_' cannot round-trip.
        /// </summary>
        public static RangeStep FindRangeStepByIdentifiableString(this RangeFacetValues rangeFacetValues, string identifiableString)
        {
            if (identifiableString == null)
            {
                return null;
            }

            string[] components = identifiableString.Split('_');

            return rangeFacetValues.AvailableOptions
                .FirstOrDefault(rangeStep => components[0] == $"{rangeStep.From}" &&
                                             components[1] == rangeStep.FromUnit &&
                                             components[2] == $"{rangeStep.To}" &&
                                             components[3] == rangeStep.ToUnit);
        }

        public static string FormatFromQuery(this RangeStep rangeStep) => $"{rangeStep.From}{rangeStep.FromUnit}";

        /// <summary>
        /// A To of 0 is replaced by maximumValue. For example, To 0, maximumValue 99 and ToUnit "k"
        /// give "99k".
        /// </summary>
        public static string FormatToQuery(this RangeStep rangeStep, int maximumValue)
        {
            int actualMaxValue = rangeStep.To != 0 ? rangeStep.To : maximumValue;

            return $"{actualMaxValue}{rangeStep.ToUnit}";
        }
    }
}
