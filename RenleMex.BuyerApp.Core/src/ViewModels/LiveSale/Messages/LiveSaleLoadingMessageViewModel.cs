/*
 * Data for a placeholder entry in the live-sale message list, tagged as the Loading message type.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.LiveSale.Messages
{
    public class LiveSaleLoadingMessageViewModel : ILiveSaleMessageViewModel
    {
        public LiveSaleMessageType LiveSaleMessageType => LiveSaleMessageType.Loading;
        public long MessageId { get; set; }
    }
}
