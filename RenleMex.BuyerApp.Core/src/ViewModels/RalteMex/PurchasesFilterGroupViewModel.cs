/*
 * Header of a filter group; Name is the title shown above its rows.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.RalteMex
{
    public class PurchasesFilterGroupViewModel
    {
        public string Name { get; internal set; }
    }
}
