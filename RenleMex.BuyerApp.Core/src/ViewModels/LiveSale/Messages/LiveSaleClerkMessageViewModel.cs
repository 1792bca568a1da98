/*
 * Data for one clerk message in the live-sale message list, tagged as the ClerkMessage type.
 */
namespace RenleMex.BuyerApp.Core.ViewModels.LiveSale.Messages
{
    public class LiveSaleClerkMessageViewModel : ILiveSaleMessageViewModel
    {
        public string MessageContent { get; set; }
        public LiveSaleMessageType LiveSaleMessageType => LiveSaleMessageType.ClerkMessage;
        public long MessageId { get; set; }
    }
}
