/*
 * Carries one live online message: its state, numeric identifier, text content and the lot number
 * it belongs to.
 */
namespace RenleMex.BuyerApp.Core.Services
{
    public class LiveOnlineMessage
    {
        public MessageState MessageState { get; set; }
        public long MessageId { get; set; }
        public string MessageContent { get; set; }
        public string LotNumber { get; set; }
    }
}
