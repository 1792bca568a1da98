/*
 * StringEnumConverter makes Newtonsoft.Json read and write these members by name, not by number.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;


namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum LotAwayType
    {
        Estimated,
        Actual,
        SaleTime,
        NoAdvice,
        Available
    }
}
