/*
 * Holds a single IsDisplayed flag that callers set and read freely.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.Search;

public class FacetGroupViewModel
{
    public FacetGroupViewModel()
    {
    }

    public bool IsDisplayed { get; set; }
}
