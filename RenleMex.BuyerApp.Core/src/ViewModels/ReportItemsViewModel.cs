/*
 * Reduces one group of condition summaries to red, amber and green count badges for a report
 * section.
 */
using System.Collections.Generic;
using System.Linq;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Resx;

namespace RenleMex.BuyerApp.Core.ViewModels;

public class ReportItemsViewModel
{
    public ReportItemCountViewModel RedItem { get; } = new ReportItemCountViewModel();
    public ReportItemCountViewModel AmberItem { get; } = new ReportItemCountViewModel();
    public ReportItemCountViewModel GreenItem { get; } = new ReportItemCountViewModel();

    /// <summary>
    /// Only the first Red and the first Amber summaries are read, and green shows only when neither
    /// exists. A missing count interpolates to an empty string, so Red 3 with no Amber shows Red as
    /// "3", hides Amber with "", and hides Green.
    /// </summary>
    public ReportItemsViewModel(IEnumerable<ConditionSummary> conditionSummaries)
    {
        var redItem = conditionSummaries.FirstOrDefault(item => item.SeverityType == ReportItemSeverity.Red);
        var amberItem = conditionSummaries.FirstOrDefault(item => item.SeverityType == ReportItemSeverity.Amber);

        RedItem.ShouldBeDisplayed = redItem != null;
        AmberItem.ShouldBeDisplayed = amberItem != null;
        GreenItem.ShouldBeDisplayed = redItem == null && amberItem == null;

        RedItem.Text = $"{redItem?.NumberOfItems}";
        AmberItem.Text = $"{amberItem?.NumberOfItems}";
        GreenItem.Text = AppResources.Ok;
    }
}

public class ReportItemCountViewModel
{
    public string Text { get; internal set; }
    public bool ShouldBeDisplayed { get; internal set; }
}
