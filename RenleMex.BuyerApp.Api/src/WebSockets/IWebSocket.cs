/*
 * Wraps a websocket behind events: incoming messages raise Received, errors raise Failed and
 * shutdown raises Closed. Sends take text, and one CloseAsync overload takes a close status.
 */
using System;
using System.Net.WebSockets;
using System.Threading.Tasks;

namespace RenleMex.BuyerApp.Api.WebSockets
{
    public interface IWebSocket
    {
        event EventHandler<WebSocketMessageEventArgs> Received;
        event EventHandler<WebSocketFailureEventArgs> Failed;
        event EventHandler<WebSocketCloseEventArgs> Closed;
        Task OpenAsync();
        Task CloseAsync();
        Task CloseAsync(WebSocketCloseStatus closeStatus, string statusDescription);
        Task SendAsync(string value);
    }
}
