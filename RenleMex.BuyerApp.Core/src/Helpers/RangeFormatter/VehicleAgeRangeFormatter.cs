/*
 * A range formatter for vehicle age that pluralises the step's unit, with no toggle or bottom
 * text.
 */
namespace RenleMex.BuyerApp.Core.Helpers.RangeFormatter
{
    public class VehicleAgeRangeFormatter : RangeFormatter
    {
        public override string ToggleText => string.Empty;
        public override string BottomInfoText => string.Empty;

        protected override string FormatValue(string value, string unitOfMeasure)
        {
            return $"{value} {FormatUnitOfMeasure(unitOfMeasure)}";
        }

        private string FormatUnitOfMeasure(string unitOfMeasure)
        {
            // The match ignores case, so "Year" and "YEAR" both become "years", and the plural is
            // used even for a value of 1.
            if (unitOfMeasure.ToLowerInvariant() == "year")
            {
                return "years";
            }
            
            if (unitOfMeasure.ToLowerInvariant() == "month")
            {
                return "months";
            }

            // Any other unit gives an empty string, which leaves a trailing space after the value,
            // as in "3 ".
            return string.Empty;
        }
    }
}
