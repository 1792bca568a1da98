/*
 * Bidding operations: fetching bidding and proxy-bid information, placing ordinary, proxy and
 * buy-now bids, confirming and deleting proxy bids, and loading facets for the bids tabs. Besides
 * the returned responses, it offers events for buy-now confirmation and for proxy-bid triggers,
 * updates, deletions and confirmations.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.ApiClient.Data;
using RenleMex.BuyerApp.Core.Data;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System;

namespace RenleMex.BuyerApp.Core.Services
{
    public interface IBiddingService
    {
        public event EventHandler<BuyNowUpdatedArgs>? BuyNowConfirmedEvent;
        public event EventHandler<ProxyBidUpdateArgs>? ProxyBidUpdateTriggeredEvent;
        public event EventHandler<ProxyBidUpdateArgs>? UpdateProxyBidSuccessfullyEvent;
        public event EventHandler<ProxyBidUpdateArgs>? DeleteProxyBidSuccessfullyEvent;
        public event EventHandler<ProxyBidConfirmedArgs>? ProxyBidConfirmedEvent;

        /// <summary>
        /// May return null, so callers must check the result before using it.
        /// </summary>
        Task<BiddingInfo?> FetchBiddingInfoAsync(string url);
        Task<ProxyBiddingInfo?> FetchProxyBiddingInfoAsync(string url, CancellationToken cancellationToken = default);
        Task<BidResponse> PlaceBidAsync(string url, decimal amount, string currencyCode);
        /// <summary>
        /// The registration number travels only in the raised event; the bid runs until expiryDate.
        /// </summary>
        Task<BidResponse> PlaceProxyBidAsync(string url, decimal amount, string registrationNumber, string currencyCode, SignificantFields significantFields, DateTime expiryDate);
        /// <summary>
        /// Takes expiryDate before significantFields, the reverse of PlaceProxyBidAsync, and has no
        /// url.
        /// </summary>
        Task<BidResponse> ConfirmProxyBidAsync(string registrationNumber, decimal amount, string currencyCode, DateTime expiryDate, SignificantFields significantFields);
        Task<BidResponse> BuyNowAsync(string url, decimal amount, string currencyCode, string vrm);
        Task<List<Facet>> FetchBidsFacetsAsync(string tab);

        /// <summary>
        /// selectedValues maps each facet key to its chosen values.
        /// </summary>
        Task<IList<FacetItem>> FetchFacetItemsAsync(string tab, string sessionId, string currentFacet,
            Dictionary<string, List<string>> selectedValues);
        /// <summary>
        /// Identifies the bid by registration number alone and returns no data payload.
        /// </summary>
        Task<VoidResponse> DeleteProxyBidAsync(string registrationNumber);
        /// <summary>
        /// Raises ProxyBidUpdateTriggeredEvent; the flag tells listeners whether to enable the bid
        /// controls again.
        /// </summary>
        void ProxyBidUpdateTriggered(string registrationNumber, bool shouldEnableBidControls);
    }
}
