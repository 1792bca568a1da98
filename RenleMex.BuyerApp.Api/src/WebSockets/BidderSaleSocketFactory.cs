/*
 * Builds a bidder sale socket with an Authorization header for the given address. The same logger
 * is shared by the raw web socket and the wrapper.
 */
using RenleMex.ApiClient.OAuth;
using System;
using System.Collections.Generic;

namespace RenleMex.BuyerApp.Api.WebSockets
{
    public class BidderSaleSocketFactory : IBidderSaleSocketFactory
    {
        public IBidderSaleSocket CreateBidderSaleSocket(Uri uri, IOAuthTokenRepository tokenRepository, ILogger? logger = null)
        {
            // The header uses the token's raw Value, read once here. A later token change does not
            // affect this socket.
            var headers = new Dictionary<string, string>
            {
                { "Authorization", tokenRepository.Token.Value }
            };

            var webSocket = new WebSocket(uri, headers)
            {
                Logger = logger
            };

            var bidderSaleSocket = new BidderSaleSocket(webSocket)
            {
                Logger = logger
            };

            return bidderSaleSocket;
        }
    }
}
