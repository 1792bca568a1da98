/*
 * Creates a bidder sale socket; the logger argument is optional and defaults to null.
 */
using System;
using RenleMex.ApiClient.OAuth;

namespace RenleMex.BuyerApp.Api.WebSockets
{
    public interface IBidderSaleSocketFactory
    {
        IBidderSaleSocket CreateBidderSaleSocket(Uri url, IOAuthTokenRepository tokenRepository, ILogger logger = null);
    }
}
