/*
 * Runs a live bidding session over an IWebSocket. Incoming JSON status messages are dispatched by
 * their Type field to typed events. Bids and periodic heartbeats go out as JSON. A 10-second timer
 * sends heartbeats while the socket is open and is stopped on close, failure or CloseAsync.
 * Heartbeat replies are used only to log the round-trip time.
 */
using RenleMex.BuyerApp.Api.Data.LiveOnlineApi.ConnectToSale;
using Newtonsoft.Json;
using System;
using System.Net.WebSockets;
using System.Threading.Tasks;
using System.Timers;
using Timer = System.Timers.Timer;

namespace RenleMex.BuyerApp.Api.WebSockets
{
    public class BidderSaleSocket : IBidderSaleSocket
    {
        public BidderSaleSocket(IWebSocket webSocket)
        {
            _webSocket = webSocket;
            _webSocket.Received += OnWebSocketReceived;
            _webSocket.Closed += OnWebSocketClosed;
            _webSocket.Failed += OnWebSocketFailed;

            // The interval is in milliseconds, so a heartbeat is sent every 10 seconds. Elapsed
            // runs on a thread-pool thread.
            _timer = new Timer { Interval = 10000 };
            _timer.Elapsed += OnTimerEvent;
        }

        public event EventHandler<SaleStatusEventArgs>? SaleStatusReceived;
        public event EventHandler<BiddingStatusEventArgs>? BiddingStatusReceived;
        public event EventHandler<BidScaleEventArgs>? BidScaleReceived;
        public event EventHandler<AuctionWarningEventArgs>? AuctionWarningReceived;
        public event EventHandler<MessageStatusEventArgs>? MessageStatusReceived;
        public event EventHandler<LiveOnlineVideInformationEventArgs>? VideoInformationReceived;
        public event EventHandler<WebSocketFailureEventArgs>? Failed;
        public event EventHandler<WebSocketCloseEventArgs>? Closed;

        public ILogger? Logger { get; set; }

        public async Task OpenAsync()
        {
            await _webSocket.OpenAsync();
            // Stopping before starting resets the interval, so the first heartbeat comes 10
            // seconds after each successful open.
            _timer.Stop();
            _timer.Start();
        }

        public async Task PlaceBidAsync(long lotId, long amount)
        {
            // The bid is serialized with JsonConvert's default settings.
            var message = new BidDirective { LotId = lotId, Amount = amount };
            var serialized = JsonConvert.SerializeObject(message);
            await _webSocket.SendAsync(serialized);
        }

        public async Task CloseAsync()
        {
            await _webSocket.CloseAsync();
            _timer.Stop();
        }

        private void OnTimerEvent(object? sender, ElapsedEventArgs e)
        {
            // Uuid carries the send time in ticks, and the reply's UUID is compared with the clock
            // to measure the delay. The send is started without being awaited.
            var message = JsonConvert.SerializeObject(new { Type = "HEARTBEAT", Uuid = DateTime.Now.Ticks });
            _webSocket.SendAsync(message);
        }

        private void OnWebSocketReceived(object? sender, WebSocketMessageEventArgs e)
        {
            try
            {
                // Errors from parsing or from event subscribers are logged and do not propagate
                // into the web socket's Received handler.
                HandleSerializedStatusMessage(e.Message);
            }
            catch (Exception ex)
            {
                Logger?.Log($"[BidderSaleSocket] Response Handling Exception {ex}");
            }
        }

        private void OnWebSocketClosed(object? sender, WebSocketCloseEventArgs e)
        {
            // Stopping the timer prevents heartbeats from being sent on a closed socket.
            Closed?.Invoke(this, e);
            _timer?.Stop();
        }

        private void OnWebSocketFailed(object? sender, WebSocketFailureEventArgs e)
        {
            Failed?.Invoke(this, e);
            _timer?.Stop();
        }

        private void HandleSerializedStatusMessage(string serializedMessage)
        {
            // The message is parsed twice: once to read Type, then fully as the matching payload
            // type. A type with no case here is ignored.
            var message = JsonConvert.DeserializeObject<StatusMessage>(serializedMessage);
            switch (message.Type)
            {
                case StatusMessageType.Sale:
                    SaleStatusReceived?.Invoke(this, new SaleStatusEventArgs(JsonConvert.DeserializeObject<SaleStatus>(serializedMessage)));
                    break;

                case StatusMessageType.Bidding:
                    BiddingStatusReceived?.Invoke(this, new BiddingStatusEventArgs(JsonConvert.DeserializeObject<BiddingStatus>(serializedMessage)));
                    break;

                case StatusMessageType.BidScale:
                    BidScaleReceived?.Invoke(this, new BidScaleEventArgs(JsonConvert.DeserializeObject<BidScale>(serializedMessage)));
                    break;

                case StatusMessageType.AuctionWarning:
                    AuctionWarningReceived?.Invoke(this, new AuctionWarningEventArgs(JsonConvert.DeserializeObject<AuctionWarning>(serializedMessage)));
                    break;

                case StatusMessageType.Message:
                    MessageStatusReceived?.Invoke(this, new MessageStatusEventArgs(JsonConvert.DeserializeObject<MessageStatus>(serializedMessage)));
                    break;

                case StatusMessageType.RefreshVideoContent:
                    VideoInformationReceived?.Invoke(this, new LiveOnlineVideInformationEventArgs(JsonConvert.DeserializeObject<RefreshVideoContentStatus>(serializedMessage)));
                    break;

                case StatusMessageType.HeartBeat:
                    var now = DateTime.Now.Ticks;
                    var heartBeat = JsonConvert.DeserializeObject<HeartBeat>(serializedMessage);
                    // Ticks are 100 ns, so dividing by 10000 gives milliseconds. For example, a
                    // gap of 2,500,000 ticks logs 250 milliseconds.
                    var difference = (now - heartBeat.UUID) / 10000;
                    Logger?.Log($"Received heart beat response after {difference} milliseconds");
                    break;
            }
        }

        private readonly Timer _timer;
        private readonly IWebSocket _webSocket;
    }
}
