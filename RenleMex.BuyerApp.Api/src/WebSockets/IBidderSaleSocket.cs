using System;
using System.Threading.Tasks;

namespace RenleMex.BuyerApp.Api.WebSockets
{
    /// <summary>
    /// Live sale events arrive through these events. PlaceBidAsync takes the lot id and the bid
    /// amount as long values, with the lot id first.
    /// </summary>
    public interface IBidderSaleSocket
    {
        event EventHandler<SaleStatusEventArgs> SaleStatusReceived;
        event EventHandler<BiddingStatusEventArgs> BiddingStatusReceived;
        event EventHandler<BidScaleEventArgs> BidScaleReceived;
        event EventHandler<AuctionWarningEventArgs> AuctionWarningReceived;
        event EventHandler<MessageStatusEventArgs> MessageStatusReceived;
        event EventHandler<LiveOnlineVideInformationEventArgs> VideoInformationReceived;
        event EventHandler<WebSocketFailureEventArgs> Failed;
        event EventHandler<WebSocketCloseEventArgs> Closed;
        Task OpenAsync();
        Task CloseAsync();
        Task PlaceBidAsync(long lotId, long amount);
    }
}
