/*
 * Thrown by SendAsync for any send failure other than cancellation, keeping the original error as
 * the inner exception.
 */
using System;

namespace RenleMex.BuyerApp.Api.WebSockets
{
    public class WebSocketSendException : Exception
    {
        public WebSocketSendException(Exception e)
            :base("Web Socket Send Exception", e)
        {
        }
    }
}
