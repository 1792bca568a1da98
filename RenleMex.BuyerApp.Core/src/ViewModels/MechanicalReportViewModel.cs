/*
 * Turns a vehicle assessment and a report link into display state for a mechanical report card: up
 * to two counts sections, a fallback section without counts, claims-acceptance flags, a link flag
 * and an icon. The constructor filters and groups condition summaries by report type, feeds the
 * first group to the first section and the second group to the second, and sets each public
 * property once. The analytics methods later reread the same grouped query to build their pipe-
 * and comma-joined strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Resx;

namespace RenleMex.BuyerApp.Core.ViewModels;

public class MechanicalReportViewModel
{
    public MechanicalReportViewModel(VehicleAssessment assessment, ReportLink reportLink)
    {
        // A null report link yields ReportType.NoReport, which hides every counts section and the link
        // itself.
        ReportType = reportLink?.Type ?? ReportType.NoReport;
        // Sorting before grouping makes the groups come out in ascending ReportType order, because
        // GroupBy keeps the order in which keys first appear. Summaries with an Unknown severity
        // or type are dropped. The result is a deferred query that runs again each time it is
        // enumerated.
        AssessmentItemGroups = assessment?.ConditionSummaries
            .OrderBy(element => element.ReportType)
            .Where(element => element.SeverityType != ReportItemSeverity.Unknown && element.ReportType != ReportType.Unknown)
            .GroupBy(element => element.ReportType);

        if (AssessmentItemGroups?.Any() == true &&
            ReportType != ReportType.NoReport)
        {
            ShouldDisplayFirstCountsSection = true;
            var assessmentItemGroup = AssessmentItemGroups.First();
            FirstSectionTitle = assessmentItemGroup.Key.GetMechanicalReportTitle();
            // The flag is true when the type does not accept claims, so the view shows the
            // no-claims text for that section.
            FirstSectionDisplayClaimsAcceptance = !assessmentItemGroup.Key.AcceptsClaims();
            FirstSectionCounts = new ReportItemsViewModel(assessmentItemGroup);
        }

        if (AssessmentItemGroups?.Count() > 1 &&
            ReportType != ReportType.NoReport)
        {
            ShouldDisplaySecondCountsSection = true;
            var assessmentItemGroup = AssessmentItemGroups.ToList()[1];

            // An EssentialChecks group in second place gets its own title rather than the general
            // title for its type.
            if (assessmentItemGroup.Key == ReportType.EssentialChecks)
            {
                SecondSectionTitle = AppResources.AssuredReportExtraEssentialCheck;
            }
            else
            {
                SecondSectionTitle = assessmentItemGroup.Key.GetMechanicalReportTitle();
            }

            SecondSectionDisplayClaimsAcceptance = !assessmentItemGroup.Key.AcceptsClaims();
            SecondSectionCounts = new ReportItemsViewModel(assessmentItemGroup);
        }

        // The section without counts stands in for the first counts section. It shows exactly when
        // that section does not, including when a link exists but no summaries survive the filter.
        ShouldDisplaySectionWithoutCounts = !ShouldDisplayFirstCountsSection;
        SectionWithoutCountsTitle = reportLink.GetMechanicalReportTitle();
        NoCountsSectionDisplayClaimsAcceptance = !ReportType.AcceptsClaims();
        // Determine if there is a report that should be accessible as a link
        HasReportLink = ReportType != ReportType.NoReport;
        ReportTypeIcon = ReportType == ReportType.NoReport ? ReportIconViewModel.ReportUnavailable : ReportIconViewModel.ReportAvailable;
    }

    private IEnumerable<IGrouping<ReportType, ConditionSummary>> AssessmentItemGroups { get; set; }
    private ReportType ReportType { get; set; }

    public bool ShouldDisplayFirstCountsSection { get; }
    public string FirstSectionTitle { get; }
    public ReportItemsViewModel FirstSectionCounts { get; }
    public bool FirstSectionDisplayClaimsAcceptance { get; }

    public bool ShouldDisplaySecondCountsSection { get; }
    public string SecondSectionTitle { get; }
    public ReportItemsViewModel SecondSectionCounts { get; }

    public bool ShouldDisplaySectionWithoutCounts { get; }
    public bool SecondSectionDisplayClaimsAcceptance { get; }
    public string SectionWithoutCountsTitle { get; }
    public bool NoCountsSectionDisplayClaimsAcceptance { get; }

    public string ClaimsAcceptanceText => AppResources.NoClaimsAcceptedText;
    public string ButtonText => AppResources.MechanicalReport;

    public bool HasReportLink { get; }
    public ReportIconViewModel ReportTypeIcon { get; }
    public ICommand ViewMechanicalReportCommand { get; }

    public string GetFirstSectionAnalyticsString()
    {
        return GetReportTypeColour(AssessmentItemGroups.First());
    }

    public string GetSecondSectionAnalyticsString()
    {
        // Needs at least two groups, because index 1 is read from the list.
        return GetReportTypeColour(AssessmentItemGroups.ToList()[1]);
    }

    public string GetThirdSectionAnalyticsString()
    {
        return GetReportTypeColour();
    }

    /// <summary>
    /// Builds "&lt;type&gt;|&lt;alerts&gt;" for the first group and appends
    /// ",&lt;type&gt;|&lt;alerts&gt;" when a second group exists. With no groups it falls back to
    /// "&lt;type&gt;|none" from the link's report type, so a NoReport link with no assessment gives
    /// the NoReport analytics value followed by "|none".
    /// </summary>
    public string GetMechanicalReportCombo()
    {
        if (AssessmentItemGroups != null && AssessmentItemGroups.Any())
        {
            var firstGroup = AssessmentItemGroups.First();
            var firstGroupChecks = firstGroup.Select(indicator => indicator.SeverityType).ToList();
            var firstGroupValue = string.Join("|", firstGroup.Key.GetMechanicalReportAnalytics(), firstGroupChecks.GetMechanicalReportAlertsAnalytics());

            if (AssessmentItemGroups?.Count() > 1)
            {
                var secondGroup = AssessmentItemGroups.ToList()[1];
                var secondGroupChecks = secondGroup.Select(indicator => indicator.SeverityType).ToList();
                var secondGroupValue = string.Join("|", secondGroup.Key.GetMechanicalReportAnalytics(), secondGroupChecks.GetMechanicalReportAlertsAnalytics());
                return string.Join(",", firstGroupValue, secondGroupValue);
            }

            return firstGroupValue;
        }

        return string.Join("|", ReportType.GetMechanicalReportAnalytics(), "none");
    }

    /// <summary>
    /// With a group, joins its type analytics and the alerts analytics of its severities. With no
    /// group, as for the third section, it reports the link's type with "none".
    /// </summary>
    private string GetReportTypeColour(IGrouping<ReportType, ConditionSummary> assessmentItemGroup = null)
    {
        if (assessmentItemGroup != null)
        {
            var checks = assessmentItemGroup.Select(indicator => indicator.SeverityType).ToList();
            return string.Join("|", assessmentItemGroup.Key.GetMechanicalReportAnalytics(), checks.GetMechanicalReportAlertsAnalytics());
        }

        return string.Join("|", ReportType.GetMechanicalReportAnalytics(), "none");
    }
}
