/*
 * Kinds of cells on the purchase details screen, from invoice status to status banner.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.RalteMex;

public enum PurchaseDetailsCellType
{
	InvoiceStatus,
	Image,
	Description,
	Reports,
	Pricing,
	Details,
	StatusBanner
}
