/*
 * Wraps a SignalR hub connection that carries auction-centre catalogue updates for a single branch
 * code. OpenAsync builds the connection once and starts it with up to three attempts. It then
 * calls the hub's "Join" method and raises Connected. Incoming "SaleStatusUpdate", "SaleUpdate"
 * and "LotSequenceUpdate" messages are re-raised as events. If the connection closes with an
 * error, OnClosed calls OpenAsync again. The bearer header is read from the token repository for
 * each attempt, and CloseAsync cancels any open attempt in progress through the shared
 * cancellation source.
 */
using RenleMex.ApiClient.OAuth;
using RenleMex.BuyerApp.Api.Extensions;
using Microsoft.AspNetCore.SignalR;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace RenleMex.BuyerApp.Api.WebSockets
{
    public class AuctionCentreCataloguesSocket : IAuctionCentreCataloguesSocket
    {
        private HubConnection? _connection;

        private IOAuthTokenRepository _tokenRepository;
        private Func<HttpMessageHandler> _messageHandlerFactory;
        private ILogger? _logger;

        private string _connectionUri;
        private string _branchCode;

        private CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// Holds the options object the library passes to ConfigureConnectionOptions. This lets
        /// later attempts overwrite the Authorization header with the current token; it stays null
        /// until that callback has run.
        /// </summary>
        private Microsoft.AspNetCore.Http.Connections.Client.HttpConnectionOptions? _connectionOptions;

        public AuctionCentreCataloguesSocket(
            IOAuthTokenRepository tokenRepository,
            Func<HttpMessageHandler> messageHandlerFactory,
            string connectionUri, string branchCode, ILogger? logger = null)
        {
            _tokenRepository = tokenRepository;
            _logger = logger;
            _connectionUri = connectionUri;
            _branchCode = branchCode;
            _messageHandlerFactory = messageHandlerFactory;
        }
        public event EventHandler<LotSequenceEventArgs>? LotSequenceReceived;
        public event EventHandler<CatalogueSaleStatusEventArgs>? SaleStatusReceived;
        public event EventHandler<SaleUpdateEventArgs>? SaleUpdateReceived;
        public event EventHandler? ConnectionLost;
        public event EventHandler? Reconnecting;
        public event EventHandler? Connected;

        /// <summary>
        /// Cancels the current token first, so an OpenAsync still retrying or waiting stops with
        /// OperationCanceledException and returns false. Then it stops the hub.
        /// </summary>
        public async Task CloseAsync()
        {
            if (_connection is not null)
            {
                _cancellationTokenSource?.Cancel();
                await _connection.StopAsync();
            }
        }

        public async Task<bool> OpenAsync()
        {
            try
            {
                // The connection and its handlers are created only once. Reconnects through
                // OnClosed reuse them, so messages are not delivered twice to subscribers.
                if (_connection is null)
                {
                    _connection = new HubConnectionBuilder()
                        .WithUrl(_connectionUri, ConfigureConnectionOptions)
                        .AddNewtonsoftJsonProtocol(ConfigureNewtonSoft)
                        .Build();

                    _connection.On<Data.BuyerApi.AuctionCentreWebsocketMessages.SaleStatusMessage>("SaleStatusUpdate",
                        saleStatus =>
                        {
                            SaleStatusReceived?.Invoke(this, new CatalogueSaleStatusEventArgs(saleStatus));
                        });

                    _connection.On<Data.BuyerApi.AuctionCentreWebsocketMessages.SaleUpdateMessage>("SaleUpdate",
                        saleUpdate =>
                        {
                            SaleUpdateReceived?.Invoke(this, new SaleUpdateEventArgs(saleUpdate));
                        });

                    _connection.On<Data.BuyerApi.AuctionCentreWebsocketMessages.LotSequenceMessage>("LotSequenceUpdate",
                        lotSequence =>
                        {
                            LotSequenceReceived?.Invoke(this, new LotSequenceEventArgs(lotSequence));
                        });

                    // Connection loss is routed to OnClosed, which decides between a reconnect and
                    // a normal close.
                    _connection.Closed += OnClosed;
                }

                // A new source for each open, so a cancel from an earlier CloseAsync does not
                // abort this attempt.
                _cancellationTokenSource = new ();

                // If the hub is already connecting or connected, nothing is started or joined, and
                // the method returns true.
                if (_connection.State is HubConnectionState.Disconnected)
                {
                    // Three attempts with two 5-second waits between them. The log shows attempts
                    // 1, 2 and 3 (4 - 3, 4 - 2, 4 - 1).
                    var attempts = 3;
                    while (attempts > 0)
                    {
                        try
                        {
                            Log($"Connecting to the socket. Attempt {4 - attempts}");
                            if (_connectionOptions is not null)
                            {
                                // The indexer replaces the header added in
                                // ConfigureConnectionOptions, which Headers.Add would not do. The
                                // token is therefore refreshed before every attempt.
                                _connectionOptions.Headers["Authorization"] = _tokenRepository.Token.FormattedToken();
                            }
                            await _connection.StartAsync(_cancellationTokenSource.Token);
                            break;
                        }
                        catch (Exception e) when (e is not OperationCanceledException)
                        {
                            // try again in 5 seconds.
                            attempts -= 1;
                            // After the third failure the timeout exception leaves the loop. The
                            // outer handler then raises ConnectionLost and returns false.
                            if (attempts == 0)
                            {
                                throw new ConnectionTimeoutException();
                            }

                            Log("Failed to connect to the socket. Will try again in 5 seconds");
                            // Uses the same token, so CloseAsync during the wait ends the open
                            // instead of retrying.
                            await Task.Delay(5000, _cancellationTokenSource.Token);
                        }
                    }

                    // Joining passes an empty first argument and the branch code. Connected is
                    // raised only after the join succeeds, and a failing join goes to the general
                    // catch.
                    await _connection.InvokeAsync("Join", string.Empty, _branchCode, _cancellationTokenSource.Token);
                    Connected?.Invoke(this, new EventArgs());
                    Log("Successfully connected to the socket");
                }
            }
            catch (OperationCanceledException _)
            {
                // Cancellation returns false without raising ConnectionLost.
                return false;
            }
            catch (ConnectionTimeoutException _)
            {
                ConnectionLost?.Invoke(this, new EventArgs());
                Log("Failed to connect in 3 attempts");
                return false;
            }
            catch
            {
                // Any other failure, such as from Join, is reported as a lost connection.
                ConnectionLost?.Invoke(this, new EventArgs());
                return false;
            }

            return true;
        }

        private void ConfigureConnectionOptions(Microsoft.AspNetCore.Http.Connections.Client.HttpConnectionOptions options)
        {
            options.Headers.Add("Authorization", _tokenRepository.Token.FormattedToken());
            _connectionOptions = options;
            // The library's default handler is ignored, and each connection uses a handler from
            // the injected factory.
            options.HttpMessageHandlerFactory = messageHandler => _messageHandlerFactory.Invoke();
        }

        private void ConfigureNewtonSoft(NewtonsoftJsonHubProtocolOptions protocolOptions)
        {
            // DateTime values in hub payloads are converted to local time when deserialized.
            protocolOptions.PayloadSerializerSettings.DateTimeZoneHandling = DateTimeZoneHandling.Local;
        }

        private async Task OnClosed(Exception? exception)
        {
            // A non-null exception means the connection dropped rather than being stopped. After
            // 500 ms the code raises Reconnecting and reruns OpenAsync, which reuses the existing
            // connection.
            if (exception is not null)
            {
                Log("Connection lost. Attempting to reconnect to socket");
                await Task.Delay(500);
                Reconnecting?.Invoke(this, new EventArgs());
                await OpenAsync();
            }
            else
            {
                Log("Client connection closed");
            }
        }

        private void Log(string message) => _logger?.Log("[AuctionCentreWebSocket] " + message);
    }
}
