/*
 * The base for range slider labels. The public methods format a RangeStep's bounds as grouped
 * whole numbers and pass them, with the step's unit, to the subclass's FormatValue; subclasses
 * also supply the toggle and bottom texts. A null step gives an empty string.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Core.Helpers.RangeFormatter
{
    public abstract class RangeFormatter
    {
        public abstract string ToggleText { get; }
        public abstract string BottomInfoText { get; }
        
        public string FormatFromValue(RangeStep rangeStep)
        {
            if (rangeStep == null)
            {
                return string.Empty;
            }
            
            return FormatValue(FormatNumber(rangeStep.From), rangeStep.FromUnit);
        }

        public string FormatToValue(RangeStep rangeStep, int absoluteMaximum)
        {
            if (rangeStep == null)
            {
                return string.Empty;
            }
            return FormatValue(FormatToNumber(rangeStep, absoluteMaximum), rangeStep.ToUnit);
        }

        private string FormatToNumber(RangeStep rangeStep, int absoluteMaximum)
        {
            // A To of 0 marks the open-ended top step, shown as the absolute maximum plus "+":
            // with To 0 and a maximum of 100000, the result is "100,000+" under English.
            return rangeStep.To != 0 ? FormatNumber(rangeStep.To) : FormatNumber(absoluteMaximum) + "+";
        }

        protected abstract string FormatValue(string value, string unitOfMeasure);

        private string FormatNumber(int value)
        {
            return $"{value:n0}";
        }
    }
}
