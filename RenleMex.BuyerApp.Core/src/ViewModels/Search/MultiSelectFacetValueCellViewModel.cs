/*
 * Wraps one facet value as a multi-select row. The constructor derives a display name and a
 * formatted count. IsSelected raises change notifications through Set.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Resx;
using GalaSoft.MvvmLight;

namespace RenleMex.BuyerApp.Core.ViewModels.Search;

public class MultiSelectFacetValueCellViewModel : ViewModelBase, IFacetValueCellViewModel
{
    private bool _isSelected;

    public MultiSelectFacetValueCellViewModel(FacetItemValue facetValue)
    {
        FacetItemValue = facetValue;

        // An exactly empty Description shows the localized none label; any other Description,
        // including null, is used as the name.
        Name = facetValue.Description == string.Empty
            ? AppResources.FacetValueNone
            : facetValue.Description;

        // Uses the current culture's group separators, e.g. 12345 becomes "12,345" under en-US.
        Count = string.Format("{0:n0}", facetValue.Count);
    }

    public string Name { get; set; }

    public string Count { get; set; }

    public bool IsSelected
    {
        get => _isSelected;
        set => Set(ref _isSelected, value);
    }

    internal FacetItemValue FacetItemValue { get; set; }
}
