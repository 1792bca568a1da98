/*
 * An immutable group header that carries only the name given at construction.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.Search;

public class FacetValueGroupViewModel
{
    public FacetValueGroupViewModel(string groupName)
    {
        GroupName = groupName;
    }

    public string GroupName { get; }
}
