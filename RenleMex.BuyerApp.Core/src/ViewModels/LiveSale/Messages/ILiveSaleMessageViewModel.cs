/*
 * Each live sale message view model carries its message type and a numeric message id.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.LiveSale.Messages;

public interface ILiveSaleMessageViewModel
{
	LiveSaleMessageType LiveSaleMessageType { get; }
	long MessageId { get; }
}
