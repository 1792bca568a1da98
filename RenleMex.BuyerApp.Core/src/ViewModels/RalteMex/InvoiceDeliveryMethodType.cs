/*
 * Invoice delivery methods: Delivery, Collection, EmailInvoice or PostInvoice.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.RalteMex;

public enum InvoiceDeliveryMethodType
{
	Delivery,
	Collection,
	EmailInvoice,
	PostInvoice
}
