/*
 * A plain key, value and display-value record with an IsInBq flag. The parameterless constructor
 * allows creation before the properties are filled.
 */
namespace RenleMex.BuyerApp.Core.Data
{
    public class AdditionalQuery
    {
        public AdditionalQuery(string key, string value, string displayValue, bool isInBq)
        {
            Key = key;
            Value = value;
            DisplayValue = displayValue;
            IsInBq = isInBq;
        }

        public AdditionalQuery()
        {
        }

        public string Key { get; set; }

        public string Value { get; set; }

        public string DisplayValue { get; set; }

        public bool IsInBq { get; set; }
    }
}
