/*
 * Returns the logical opposite of the given boolean.
 */
namespace RenleMex.BuyerApp.Core.Helpers
{
    public static class BindingConverters
    {
        public static bool BooleanNegationConverter(bool valueToConvert)
        {
            return !valueToConvert;
        }
    }
}
