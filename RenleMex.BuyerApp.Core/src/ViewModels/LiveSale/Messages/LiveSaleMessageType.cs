/*
 * Kinds of live sale message rows: clerk, user, loading and error.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.LiveSale.Messages;

public enum LiveSaleMessageType
{
	ClerkMessage,
	UserMessage,
	Loading,
	Error
}
