/*
 * Severity levels; ReportItemSeverityFactory maps unrecognised or null text to Unknown.
 */
namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    public enum ReportItemSeverity
    {
        Red,
        Amber,
        Green,
        Unknown
    }
}
