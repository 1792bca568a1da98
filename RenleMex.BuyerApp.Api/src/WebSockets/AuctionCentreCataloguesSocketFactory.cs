/*
 * Creates catalogue sockets that share one token repository, one message-handler factory and one
 * logger. Only the hub address and branch code vary per socket.
 */
using RenleMex.ApiClient.OAuth;
using System;
using System.Net.Http;

namespace RenleMex.BuyerApp.Api.WebSockets
{
    public class AuctionCentreCataloguesSocketFactory : IAuctionCentreCataloguesSocketFactory
    {
        public AuctionCentreCataloguesSocketFactory(IOAuthTokenRepository tokenRepository, Func<HttpMessageHandler> messageHandlerFactory, ILogger? logger = null)
        {
            _tokenRepository = tokenRepository;
            _messageHandlerFactory = messageHandlerFactory;
            _logger = logger;
        }

        public IAuctionCentreCataloguesSocket CreateAuctionCentreCataloguesSocket(string connectionUri, string branchCode)
        {
            // Each call returns a new, unopened socket. The caller must call OpenAsync and later
            // CloseAsync.
            return new AuctionCentreCataloguesSocket(_tokenRepository, _messageHandlerFactory, connectionUri, branchCode, _logger);
        }

        private IOAuthTokenRepository _tokenRepository;
        private Func<HttpMessageHandler> _messageHandlerFactory;
        private ILogger? _logger;
    }
}
