/*
 * Lists report and inspection kinds with fixed integers from 0 to 17. ConditionSummary obtains its
 * member through ReportTypeFactory.FromRaw from the raw reportType string sent in JSON.
 */
namespace RenleMex.BuyerApp.Api.Data.BuyerApi
{
    /// <summary>
    /// 0:standard
    /// 1:electric hybrid
    /// 2:no report
    /// 3:full inspection
    /// 4:essential checks
    /// 5:unknown
    /// </summary>
    public enum ReportType
    {
        Standard = 0,
        ElectricHybrid = 1,
        NoReport = 2,
        FullInspection = 3,
        EssentialChecks = 4,
        Unknown = 5,
        NoClaimsData = 6,
        NoClaimsEstimate = 7,
        Estimate = 8,
        Insurance = 9,
        CategoryMapping = 10,
        PdfAndChart = 11,
        Pdf = 12,
        OriginalInspectorCertificateLink = 13,
        Cap = 14,
        ReadRecord = 15,
        AssuredReport = 16,
        Bookmarqueit = 17,
    }
}
