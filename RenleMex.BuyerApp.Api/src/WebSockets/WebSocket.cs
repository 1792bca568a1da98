/*
 * Wraps a ClientWebSocket as an event-driven text connection. OpenAsync connects, then starts a
 * receive loop that is not awaited; the loop builds each UTF-8 message from 1024-byte chunks and
 * raises Received. A server close frame raises Closed, and any other receive error raises Failed;
 * both are raised after the client sends its own close. One CancellationTokenSource is shared by
 * connect, send and receive, and closing cancels it. Open and send errors other than cancellation
 * are logged and rethrown wrapped.
 */
using System;
using System.Collections.Generic;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace RenleMex.BuyerApp.Api.WebSockets
{
    public class WebSocket : IWebSocket
    {
        private const int ReceiveChunkSize = 1024;
        private readonly Uri _uri;
        private readonly ClientWebSocket _webSocket;
        /// <summary>
        /// CloseAsync cancels this source. Any receive or send still using its token then ends with
        /// OperationCanceledException, which is swallowed.
        /// </summary>
        private readonly CancellationTokenSource _cancellationTokenSource;

        public event EventHandler<WebSocketMessageEventArgs> Received;
        public event EventHandler<WebSocketFailureEventArgs> Failed;
        public event EventHandler<WebSocketCloseEventArgs> Closed;
        public ILogger Logger { get; set; }

        public WebSocket(Uri uri, IReadOnlyDictionary<string, string> headers = null)
        {
            _uri = uri;
            _webSocket = new ClientWebSocket();
            // Keep-alive frames are sent at a 5-second interval.
            _webSocket.Options.KeepAliveInterval = TimeSpan.FromSeconds(5);
            
            if (headers != null)
            {
                foreach (var header in headers)
                {
                    // Request headers must be set before ConnectAsync, which is why they are
                    // applied here in the constructor.
                    _webSocket.Options.SetRequestHeader(header.Key, header.Value);
                }
            }
            
            _cancellationTokenSource = new CancellationTokenSource();
        }

        public async Task OpenAsync()
        {
            try
            {
                // If the shared token is already cancelled, the connect ends silently. StartListen
                // still runs, but it exits at once because the state is not Open.
                await _webSocket.ConnectAsync(_uri, _cancellationTokenSource.Token);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                Logger?.Log($"[WebSocket]: Open Exception {e}");
                throw new WebSocketOpenException(e);
            }

            // StartListen is async void and is not awaited, so OpenAsync returns once connected.
            // Loop errors are reported only through Failed.
            StartListen();
        }

        public async Task CloseAsync()
        {
            await CloseAsync(
                WebSocketCloseStatus.NormalClosure,
                string.Empty);
        }

        public async Task CloseAsync(WebSocketCloseStatus code, string statusDescription)
        {
            try
            {
                Logger?.Log($"[WebSocket]: Client Side Closed with Status: {code}, Description: {statusDescription}");
                // CloseOutputAsync sends the close frame without waiting for the peer's reply.
                // Cancelling afterwards stops the receive loop.
                await _webSocket.CloseOutputAsync(code, statusDescription, CancellationToken.None);
                _cancellationTokenSource.Cancel();
            }
            catch (Exception e)
            {
                Logger?.Log($"[WebSocket]: Close Exception {e}");
                // If sending the close frame fails, the socket is disposed instead and the token
                // is left uncancelled.
                DisposeInternalWebSocket();
            }
        }

        public async Task SendAsync(string message)
        {
            try
            {
                Logger?.Log($"[WebSocket]: Send {message}");
                var bytes = Encoding.UTF8.GetBytes(message);
                // The whole message goes out as one text frame, with endOfMessage set to true.
                await _webSocket.SendAsync(
                    new ArraySegment<byte>(bytes, 0, bytes.Length),
                    WebSocketMessageType.Text,
                    true,
                    _cancellationTokenSource.Token);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                Logger?.Log($"[WebSocket]: Send Exception {e}");
                throw new WebSocketSendException(e);
            }
        }

        private async void StartListen()
        {
            // The same buffer is reused for every chunk, so each chunk is decoded before the next
            // receive overwrites it.
            var buffer = new byte[ReceiveChunkSize];

            try
            {
                while (_webSocket.State == WebSocketState.Open)
                {
                    var stringResult = new StringBuilder();
                    var decoder = Encoding.UTF8.GetDecoder();

                    WebSocketReceiveResult result;
                    do
                    {
                        result = await _webSocket.ReceiveAsync(new ArraySegment<byte>(buffer), _cancellationTokenSource.Token);

                        // On a server close frame, the client answers with a normal close, raises
                        // Closed with the server's status and description, and leaves the loop.
                        if (result.MessageType == WebSocketMessageType.Close)
                        {
                            await CloseAsync();
                            InvokeClosed(result.CloseStatus, result.CloseStatusDescription);
                            return;
                        }

                        // One decoder per message keeps the trailing bytes of a multi-byte UTF-8
                        // character split across a 1024-byte boundary until the next chunk.
                        var chars = new char[decoder.GetCharCount(buffer, 0, result.Count, result.EndOfMessage)];
                        decoder.GetChars(buffer, 0, result.Count, chars, 0, result.EndOfMessage);
                        stringResult.Append(chars);
                    }
                    while (!result.EndOfMessage);

                    // A 2500-byte message reaches this line after three receives of 1024, 1024 and
                    // 452 bytes.
                    InvokeReceived(stringResult.ToString());
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception exception)
            {
                // Any other error closes the socket, or disposes it if closing fails, before
                // Failed is raised.
                await CloseAsync();
                InvokeFailure(exception);
            }
        }

        private void InvokeReceived(string message)
        {
            Logger?.Log($"[WebSocket]: Receive " + message);
            Received?.Invoke(this, new WebSocketMessageEventArgs(message));
        }

        private void InvokeFailure(Exception exception)
        {
            Logger?.Log($"[WebSocket]: Failed {exception}");
            Failed?.Invoke(this, new WebSocketFailureEventArgs(exception));
        }

        private void InvokeClosed(WebSocketCloseStatus? status, string description)
        {
            Logger?.Log($"[WebSocket]: Server Side Closed with Status: {status}, Description: {description}");
            Closed?.Invoke(this, new WebSocketCloseEventArgs(status, description));
        }

        private void DisposeInternalWebSocket()
        {
            _webSocket.Dispose();
        }
    }
}
