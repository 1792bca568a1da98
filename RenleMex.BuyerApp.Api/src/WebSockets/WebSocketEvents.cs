/*
 * Defines the event arguments an IWebSocket raises for a received text message, a close and a
 * failure. BidderSaleSocket consumes all three and forwards the close and failure arguments
 * unchanged.
 */
using System;
using System.Net.WebSockets;

namespace RenleMex.BuyerApp.Api.WebSockets
{
    public class WebSocketMessageEventArgs : EventArgs
    {
        public WebSocketMessageEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; }
    }

    public class WebSocketCloseEventArgs : EventArgs
    {
        public WebSocketCloseEventArgs(WebSocketCloseStatus? code, string statusDescription)
        {
            Code = code;
            StatusDescription = statusDescription;
        }

        /// <summary>
        /// Nullable, because a close may carry no status code. Handlers must allow for null.
        /// </summary>
        public WebSocketCloseStatus? Code { get; }

        public string StatusDescription { get; }
    }

    public class WebSocketFailureEventArgs : EventArgs
    {
        public WebSocketFailureEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }
    }
}
