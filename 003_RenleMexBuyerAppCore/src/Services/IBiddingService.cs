using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.ApiClient.Data;
using RenleMex.BuyerApp.Core.Data;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System;

namespace RenleMex.BuyerApp.Core.Services
{
    /// <summary>
    /// Bidding operations for a vehicle, found by its registration. The events let screens react
    /// when a bid is confirmed, updated or deleted.
    /// </summary>
    public interface IBiddingService
    {
        public event EventHandler<BuyNowUpdatedArgs>? BuyNowConfirmedEvent;
        public event EventHandler<ProxyBidUpdateArgs>? ProxyBidUpdateTriggeredEvent;
        public event EventHandler<ProxyBidUpdateArgs>? UpdateProxyBidSuccessfullyEvent;
        public event EventHandler<ProxyBidUpdateArgs>? DeleteProxyBidSuccessfullyEvent;
        public event EventHandler<ProxyBidConfirmedArgs>? ProxyBidConfirmedEvent;

        Task<BiddingInfo?> FetchBiddingInfoAsync(string registration);
        Task<ProxyBiddingInfo?> FetchProxyBiddingInfoAsync(string registration, CancellationToken cancellationToken = default);
        /// <summary>
        /// The eTag passes along the version of the bidding data the bid was based on.
        /// </summary>
        Task<BidResponse> PlaceBidAsync(string registration, decimal amount, string eTag);
        /// <summary>
        /// Besides the amount and eTag, a proxy bid carries the inventory status, the significant
        /// fields and the start time.
        /// </summary>
        Task<BidResponse> PlaceProxyBidAsync(string registration, decimal amount, string eTag, string inventoryStatus, SignificantFields significantFields, DateTime startTime);
        Task<BidResponse> ConfirmProxyBidAsync(string registration, decimal amount, string eTag, DateTime startTime, SignificantFields Fields);
        Task<BidResponse> BuyNowAsync(string registration, decimal amount, string eTag, string inventoryStatus);
        Task<List<Facet>> FetchBidsFacetsAsync(string endpoint);

        Task<IList<FacetItem>> FetchFacetItemsAsync(string endpoint, string key, string query,
            Dictionary<string, List<string>> allFilters);
        Task<VoidResponse> DeleteProxyBidAsync(string registration);
        /// <summary>
        /// Raises ProxyBidUpdateTriggeredEvent; the flag tells listeners whether to navigate back
        /// once the edit is done.
        /// </summary>
        void ProxyBidUpdateTriggered(string registration, bool shouldNavigateBackAfterEdit);
    }
}
