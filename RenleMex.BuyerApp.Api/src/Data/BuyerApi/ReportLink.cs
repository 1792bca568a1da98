/*
 * Extends Link with a report type that arrives as a string. The type is turned into a ReportType
 * enum on every read, using a case-insensitive table of known values.
 */
using RenleMex.ApiClient.Data;
using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Api.Data.BuyerApi;

public class ReportLink : Link
{
    [JsonProperty("type")]
    public string TypeRaw { get; set; }

    public ReportType Type => ReportTypeFactory.FromRaw(TypeRaw);
}

public static class ReportTypeFactory
{
    /// <summary>
    /// Matches whole lower-cased strings only, so "PDF" gives Pdf and "PdfAndChart" gives
    /// PdfAndChart, with no prefix overlap between them. Null or any unlisted value gives Unknown.
    /// </summary>
    public static ReportType FromRaw(string apiRawValue) => apiRawValue?.ToLowerInvariant() switch
    {
        "standard" => ReportType.Standard,
        "essentialchecks" => ReportType.EssentialChecks,
        "electrichybrid"=> ReportType.ElectricHybrid,
        "noreport" => ReportType.NoReport,
        "fullinspection"=> ReportType.FullInspection,
        "noclaimsdata" => ReportType.NoClaimsData,
        "noclaimsestimate" => ReportType.NoClaimsEstimate,
        "estimate" => ReportType.Estimate,
        "insurance" => ReportType.Insurance,
        "categorymapping" => ReportType.CategoryMapping,
        "pdfandchart" => ReportType.PdfAndChart,
        "pdf" => ReportType.Pdf,
        "originalinspectorcertificatelink" => ReportType.OriginalInspectorCertificateLink,
        "cap" => ReportType.Cap,
        "readrecord" => ReportType.ReadRecord,
        "assuredreport" => ReportType.AssuredReport,
        "bookmarqueit" => ReportType.Bookmarqueit,
        _ => ReportType.Unknown
    };
}
