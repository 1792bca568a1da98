/*
 * Thrown by OpenAsync for any connect failure other than cancellation, keeping the original error
 * as the inner exception.
 */
using System;

namespace RenleMex.BuyerApp.Api.WebSockets
{
    public class WebSocketOpenException : Exception
    {
        public WebSocketOpenException(Exception e)
            :base("Web Socket Open Exception", e)
        {
        }
    }
}
