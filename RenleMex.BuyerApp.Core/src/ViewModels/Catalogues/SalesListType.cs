/*
 * Chooses between today's and tomorrow's sales lists.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.Catalogues;

public enum SalesListType
{
	Today,
	Tomorrow
}
