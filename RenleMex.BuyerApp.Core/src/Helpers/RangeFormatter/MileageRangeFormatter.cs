/*
 * A range formatter for mileage. It ignores the step's unit and puts the localized mileage unit
 * after a space, and it supplies the mileage toggle text but no bottom text.
 */
using RenleMex.BuyerApp.Core.Resx;

namespace RenleMex.BuyerApp.Core.Helpers.RangeFormatter
{
    public class MileageRangeFormatter : RangeFormatter
    {
        public override string ToggleText => AppResources.MileageRangeToggleText;

        public override string BottomInfoText => string.Empty;

        protected override string FormatValue(string value, string unitOfMeasure)
        {
            return $"{value} {AppResources.MileageRangeUnitOfMeasure}";
        }
    }
}
