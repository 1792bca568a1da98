/*
 * Extension helpers that classify report links by their Rel value, turn a mechanical report type
 * or a list of alert severities into display titles and analytics labels, decide whether a report
 * type accepts claims, and rewrite one query parameter of a link's Href in place. The title and
 * analytics methods are parallel switches over the same report types, so a new type needs a case
 * in each. Otherwise it falls to the not-available title and the "none" label.
 */
using System;
using System.Collections.Specialized;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.ApiClient.Data;
using RenleMex.BuyerApp.Core.Resx;
using System.Web;
using System.Collections.Generic;

namespace RenleMex.BuyerApp.Core.Extensions
{
    public static class LinkExtensions
    {
        /// <summary>
        /// Each Rel check is an exact, case-sensitive match, and a null link yields false rather
        /// than throwing.
        /// </summary>
        public static bool IsMechanicalLink(this Link link) => link?.Rel == "mechanicalreporturl";

        public static bool IsConditionLink(this Link link) => link?.Rel == "conditionreporturl";

        public static bool IsEVBatteryGradeLink(this Link link) => link?.Rel == "evbatteryreporturl";

        public static string GetMechanicalReportTitle(this ReportLink reportLink)
        {
            // A missing report link gets the not-available text directly; otherwise the title
            // comes from the ReportType overload below.
            if (reportLink == null)
            {
                return AppResources.AssuredReportNotAvailable;
            }

            return reportLink.Type.GetMechanicalReportTitle();
        }

        public static string GetMechanicalReportTitle(this ReportType reportType) => reportType switch
        {
            ReportType.ElectricHybrid => AppResources.AssuredReportHybrid,
            ReportType.EssentialChecks => AppResources.AssuredReportEssential,
            ReportType.Standard => AppResources.AssuredReportStandard,
            ReportType.FullInspection => AppResources.AssuredReportFullInspection,
            _ => AppResources.AssuredReportNotAvailable
        };

        public static string GetMechanicalReportAnalytics(this ReportType reportType) => reportType switch
        {
            ReportType.ElectricHybrid => "ev_hybrid",
            ReportType.EssentialChecks => "essential",
            ReportType.Standard => "assured",
            ReportType.FullInspection => "128",
            _ => "none"
        };
        /// <summary>
        /// Reports the most severe combination present, checked in this order: red and amber
        /// together, then red, then amber, then green. An empty list gives "none", and the list
        /// itself must not be null.
        /// </summary>
        public static string GetMechanicalReportAlertsAnalytics(this List<ReportItemSeverity> severities)
        {
            if (severities.Contains(ReportItemSeverity.Red) && severities.Contains(ReportItemSeverity.Amber))
            {
                return "red-amber";
            }
            if (severities.Contains(ReportItemSeverity.Red))
            {
                return "red";
            }
            if (severities.Contains(ReportItemSeverity.Amber))
            {
                return "amber";
            }
            if (severities.Contains(ReportItemSeverity.Green))
            {
                return "green";
            }
            return "none";
           
        }
        /// <summary>
        /// True for every report type except EssentialChecks and FullInspection, including any
        /// value not named in these switches.
        /// </summary>
        public static bool AcceptsClaims(this ReportType reportType) => !(reportType == ReportType.EssentialChecks || reportType == ReportType.FullInspection);

        /// <summary>
        /// Parses the current Href, sets or replaces the named parameter, and writes the rebuilt
        /// absolute URI back to the same Link. For example, a query of a=1 becomes a=1&amp;b=2
        /// after setting b to 2, and a=3 after setting a to 3.
        /// </summary>
        public static void SetQueryParameter(this Link link, string parameter, string value)
        {
            var uriBuilder = new UriBuilder(link.Href);
            NameValueCollection queryString = HttpUtility.ParseQueryString(uriBuilder.Query);
            queryString[parameter] = value;
            uriBuilder.Query = queryString.ToString();
            link.Href = uriBuilder.Uri.AbsoluteUri;
        }
    }
}
