/*
 * A range formatter for price. It puts the localized currency unit and a space before the value,
 * ignoring the step's unit, and it supplies both the price toggle text and the bottom info text.
 */
using RenleMex.BuyerApp.Core.Resx;

namespace RenleMex.BuyerApp.Core.Helpers.RangeFormatter
{
    public class PriceRangeFormatter : RangeFormatter
    {
        public override string ToggleText => AppResources.PriceRangeToggleText;

        public override string BottomInfoText => AppResources.PriceRangeBottomInfoText;

        protected override string FormatValue(string value, string unitOfMeasure)
        {
            return $"{AppResources.PriceRangeUnitOfMeasure} {value}";
        }
    }
}
