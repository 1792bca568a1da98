/*
 * Green, amber and red colour states for a search item.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.Search;

public enum ItemColor
{
	Green,
	Amber,
	Red
}
