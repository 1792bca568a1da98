/*
 * Defines an immutable bid value pairing a bid source with an amount. It also defines a factory
 * that builds live sale services for a given sale location. The factory receives its collaborators
 * once through the constructor and passes the same instances into every LiveSaleService it
 * creates. Only the location id differs from one service to the next.
 */
using RenleMex.ApiClient;
using RenleMex.ApiClient.OAuth;
using RenleMex.BuyerApp.Api;
using RenleMex.BuyerApp.Api.WebSockets;
using RenleMex.BuyerApp.Core.Configuration;
using RenleMex.BuyerApp.Core.Analytics;

namespace RenleMex.BuyerApp.Core.Services
{
    public struct Bid
    {
        /// <summary>
        /// Chaining to this() default-initializes the struct first, so assigning the
        /// auto-properties in the constructor compiles even under older C# rules.
        /// </summary>
        public Bid(Api.Data.LiveOnlineApi.ConnectToSale.BidSource bidSource, long bidAmount) : this()
        {
            BidSource = bidSource;
            BidAmount = bidAmount;
        }

        /// <summary>
        /// The private setters mean a Bid can only be set through its constructor. A default Bid
        /// has a default source and an amount of 0.
        /// </summary>
        public Api.Data.LiveOnlineApi.ConnectToSale.BidSource BidSource { get; private set; }
        public long BidAmount { get; private set; }
    }

    public class LiveSaleServiceFactory : ILiveSaleServiceFactory
    {
        private readonly IBidderSaleSocketFactory _bidderSaleSocketFactory;
        private readonly IApiClient _apiClient;
        private readonly ILiveOnlineUserService _liveOnlineUserService;
        private readonly IAppConfiguration _appConfiguration;
        private readonly IOAuthTokenRepository _tokenRepository;
        private readonly IClerkMessageTranslationService _translationService;
        private readonly IBiddingService _biddingService;
        private readonly IAnalyticsLogger _analyticsLogger;
        private readonly ILogger _logger;

        /// <summary>
        /// The logger is the only optional dependency and stays null when it is not supplied. It is
        /// forwarded as null into each created service.
        /// </summary>
        public LiveSaleServiceFactory(IBidderSaleSocketFactory bidderSaleSocketFactory, IApiClient apiClient, ILiveOnlineUserService liveOnlineUserService, IAppConfiguration appConfiguration, IOAuthTokenRepository tokenRepository, IClerkMessageTranslationService translationService, IBiddingService biddingService, IAnalyticsLogger analyticsLogger, ILogger logger = null)
        {
            _bidderSaleSocketFactory = bidderSaleSocketFactory;
            _apiClient = apiClient;
            _liveOnlineUserService = liveOnlineUserService;
            _appConfiguration = appConfiguration;
            _tokenRepository = tokenRepository;
            _translationService = translationService;
            _biddingService = biddingService;
            _analyticsLogger = analyticsLogger;
            _logger = logger;
        }

        /// <summary>
        /// Each call returns a new LiveSaleService, so two calls with the same location id give two
        /// separate instances. Those instances share the socket factory, API client, token
        /// repository and other dependencies.
        /// </summary>
        public ILiveSaleService CreateLiveSaleService(string saleLocationId)
        {
            return new LiveSaleService(saleLocationId, _bidderSaleSocketFactory, _apiClient, _liveOnlineUserService, _appConfiguration, _tokenRepository, _translationService, _biddingService, _analyticsLogger, _logger);
        }
    }
}
