/*
 * Builds the labels for a range facet row: the facet name on the left, and on the right the
 * selected value followed by a count in parentheses, or the localized any label.
 */
using RenleMex.BuyerApp.Core.Resx;

namespace RenleMex.BuyerApp.Core.ViewModels.Search;

public class RangeFacetValueCellViewModel
{
    public RangeFacetValueCellViewModel(string facetName, string selectedValue, string count)
    {
        FacetName = facetName;
        SelectedValue = selectedValue;
        Count = count;
    }

    /// <summary>
    /// Stored for callers; nothing in this class invokes it.
    /// </summary>
    public Action Action { get; set; }

    public string LeftLabel => FacetName;

    /// <summary>
    /// E.g. "10-20" and "42" give "10-20 (42)"; no selection with "42" gives "(42)"; an empty count
    /// gives the any label.
    /// </summary>
    public string RightLabel => RightLabelHighlightedString + RightLabelRegularString;

    public string RightLabelHighlightedString =>
        !string.IsNullOrEmpty(SelectedValue) ? $"{SelectedValue} " : string.Empty;

    public string RightLabelRegularString => !string.IsNullOrEmpty(Count) ? $"({Count})" : AppResources.Any;

    public string SelectedValue { get; set; }

    private string FacetName { get; set; }

    private string Count { get; set; }
}
