/*
 * A range formatter with no toggle or bottom text. It writes the value directly followed by the
 * step's own unit with no space, so "5" and "kg" give "5kg".
 */
namespace RenleMex.BuyerApp.Core.Helpers.RangeFormatter
{
    public class DefaultValuesRangeFormatter : RangeFormatter
    {
        public override string ToggleText => string.Empty;

        public override string BottomInfoText => string.Empty;

        protected override string FormatValue(string value, string unitOfMeasure)
        {
            return $"{value}{unitOfMeasure}";
        }
    }
}
