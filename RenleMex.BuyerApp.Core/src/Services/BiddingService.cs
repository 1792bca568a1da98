/*
 * Wraps the bidding endpoints of the API client and reports their outcomes to listeners through
 * weak events. Each async method builds a request object, sends it through the shared client and
 * returns the deserialized body. Buy-now, proxy-bid placement, proxy-bid confirmation and deletion
 * also raise a matching event, but only after the call returns without throwing.
 * ProxyBidUpdateTriggered makes no call and only relays a state change. The five event sources are
 * the only state the methods share.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Api.Requests.BuyerApi;
using WeakEvent;
using System.Threading;

namespace RenleMex.BuyerApp.Core.Services
{
    public class BiddingService : IBiddingService
    {
        private readonly IApiClient _apiClient;
        /// <summary>
        /// Weak sources hold handlers without keeping their subscribers alive, so a subscriber that
        /// never unsubscribes can still be collected. Raise invokes the handlers on the raising
        /// thread.
        /// </summary>
        private WeakEventSource<BuyNowUpdatedArgs> _confirmBuyNowSource = new WeakEventSource<BuyNowUpdatedArgs>();
        private WeakEventSource<ProxyBidUpdateArgs> _proxyBidUpdateTriggeredSource = new WeakEventSource<ProxyBidUpdateArgs>();
        private WeakEventSource<ProxyBidUpdateArgs> _updateProxyBidSuccessfullySource = new WeakEventSource<ProxyBidUpdateArgs>();

        private WeakEventSource<ProxyBidUpdateArgs> _deleteProxyBidSuccessfullySource = new WeakEventSource<ProxyBidUpdateArgs>();
        private WeakEventSource<ProxyBidConfirmedArgs> _confirmProxyBidSource = new WeakEventSource<ProxyBidConfirmedArgs>();

        /// <summary>
        /// The custom accessors route subscriptions into the weak sources instead of a
        /// compiler-generated delegate field.
        /// </summary>
        public event EventHandler<BuyNowUpdatedArgs> BuyNowConfirmedEvent
        {
            add => _confirmBuyNowSource.Subscribe(value);
            remove => _confirmBuyNowSource.Unsubscribe(value);
        }
        public event EventHandler<ProxyBidUpdateArgs> ProxyBidUpdateTriggeredEvent
        {
            add => _proxyBidUpdateTriggeredSource.Subscribe(value);
            remove => _proxyBidUpdateTriggeredSource.Unsubscribe(value);
        }
        public event EventHandler<ProxyBidUpdateArgs> UpdateProxyBidSuccessfullyEvent
        {
            add => _updateProxyBidSuccessfullySource.Subscribe(value);
            remove => _updateProxyBidSuccessfullySource.Unsubscribe(value);
        }
        public event EventHandler<ProxyBidUpdateArgs> DeleteProxyBidSuccessfullyEvent
        {
            add => _deleteProxyBidSuccessfullySource.Subscribe(value);
            remove => _deleteProxyBidSuccessfullySource.Unsubscribe(value);
        }
        public event EventHandler<ProxyBidConfirmedArgs> ProxyBidConfirmedEvent
        {
            add => _confirmProxyBidSource.Subscribe(value);
            remove => _confirmProxyBidSource.Unsubscribe(value);
        }
        /// <summary>
        /// The client is stored as given, and every request in this class goes through it.
        /// </summary>
        public BiddingService(IApiClient apiClient)
        {
            _apiClient = apiClient;
        }

        public async Task<BiddingInfo> FetchBiddingInfoAsync(string url)
        {
            return (await _apiClient.ExecuteAsync(new BiddingInfoRequest(url)).ConfigureAwait(false)).DeserializedResponse;
        }

        /// <summary>
        /// This is the only fetch that takes a cancellation token, and it is passed straight to the
        /// client.
        /// </summary>
        public async Task<ProxyBiddingInfo> FetchProxyBiddingInfoAsync(string url, CancellationToken cancellationToken = default(CancellationToken))
        {
            return (await _apiClient.ExecuteAsync(new ProxyBiddingInfoRequest(url), cancellationToken).ConfigureAwait(false)).DeserializedResponse;
        }

        public async Task<BidResponse> PlaceBidAsync(string url, decimal amount, string currencyCode)
        {
            // This sends the same request type as BuyNowAsync, told apart only by
            // BidAction.PlaceBid, and it raises no event.
            return (await _apiClient.ExecuteAsync(new PlaceBidRequest(url, amount, currencyCode, BidAction.PlaceBid)).ConfigureAwait(false)).DeserializedResponse;
        }

        public async Task<BidResponse> BuyNowAsync(string url, decimal amount, string currencyCode, string vrm)
        {
            // If this call throws, the exception propagates and the buy-now event is not raised.
            var apiResponse = await _apiClient.ExecuteAsync(new PlaceBidRequest(url, amount, currencyCode, BidAction.BuyNow)).ConfigureAwait(false);
            // Because of ConfigureAwait(false) above, handlers may run on a thread-pool thread
            // rather than the caller's context. The vrm argument reaches subscribers as
            // RegistrationNumber but is not part of the request.
            _confirmBuyNowSource.Raise(this, new BuyNowUpdatedArgs() { RegistrationNumber = vrm, BidResponse = apiResponse.DeserializedResponse });
            return apiResponse.DeserializedResponse;
        }

        public async Task<BidResponse> PlaceProxyBidAsync(string url, decimal amount, string registrationNumber, string currencyCode, SignificantFields significantFields, DateTime expiryDate)
        {
            var proxyBidUpdateArgs = new ProxyBidUpdateArgs
            {
                RegistrationNumber = registrationNumber,
                Amount = amount
            };
            try
            {
                // The amount is scaled by 100 before the cast, so 12.75 becomes 1275. The event
                // args still carry the unconverted decimal amount.
                var apiResponse = await _apiClient.ExecuteAsync(new PlaceProxyBidRequest(url, (long)(amount * 100), currencyCode, significantFields, expiryDate)).ConfigureAwait(false);
                // This is raised only once the request completes. An ApiResponseException skips it
                // and reaches the caller unchanged through the catch below.
                _updateProxyBidSuccessfullySource.Raise(this, proxyBidUpdateArgs);

                return apiResponse.DeserializedResponse;
            }
            catch (ApiResponseException)
            {
                throw;
            }
        }

        public async Task<BidResponse> ConfirmProxyBidAsync(
            string registrationNumber,
            decimal amount,
            string currencyCode,
            DateTime expiryDate,
            SignificantFields significantFields)
        {
            // Here the amount is cast without the scaling used in PlaceProxyBidAsync, and the cast
            // drops the fraction, so 12.75 is sent as 12.
            var apiResponse = await _apiClient.ExecuteAsync(new ConfirmProxyBidRequest(registrationNumber, (long)amount, currencyCode, expiryDate, significantFields)).ConfigureAwait(false);
            // Subscribers receive only the registration number, not the amount or the response.
            _confirmProxyBidSource.Raise(this, new ProxyBidConfirmedArgs() { RegistrationNumber = registrationNumber });
            return apiResponse.DeserializedResponse;
        }

        public async Task<List<Facet>> FetchBidsFacetsAsync(string tab)
        {
            // With no ConfigureAwait here, the continuation resumes on the caller's captured
            // context if there is one.
            var facetApi = await _apiClient.ExecuteAsync(new BidFacetsRequest(tab));

            return facetApi.DeserializedResponse.Facets;
        }

        public async Task<IList<FacetItem>> FetchFacetItemsAsync(string tab, string sessionId, string currentFacet, Dictionary<string, List<string>> selectedValues)
        {
            // The tab, session id, current facet and selected values are passed to the request as
            // given, and only the Items list of the body is returned.
            var facetApi = await _apiClient.ExecuteAsync(new BidFiltersRequest(tab, sessionId, currentFacet, selectedValues));

            return facetApi.DeserializedResponse.Items;
        }

        public async Task<ApiClient.Data.VoidResponse> DeleteProxyBidAsync(string registrationNumber)
        {
            var proxyBidUpdateArgs = new ProxyBidUpdateArgs
            {
                RegistrationNumber = registrationNumber
            };
            try
            {
                // The delete event fires only when this call returns without throwing, so
                // listeners are not told of a delete that failed with an exception.
                var apiResponse = await _apiClient.ExecuteAsync(new DeleteProxyBidRequest(registrationNumber));
                _deleteProxyBidSuccessfullySource.Raise(this, proxyBidUpdateArgs);

                return apiResponse.DeserializedResponse;
            }
            catch (ApiResponseException)
            {
                throw;
            }
        }

        /// <summary>
        /// This makes no API call and only broadcasts to subscribers. Amount is left at its default
        /// of zero in these args, so listeners should rely on the registration number and the flag
        /// alone.
        /// </summary>
        public void ProxyBidUpdateTriggered(string registrationNumber, bool shouldEnableBidControls)
        {
            var proxyBidUpdateArgs = new ProxyBidUpdateArgs
            {
                RegistrationNumber = registrationNumber,
                ShouldEnableBidControls = shouldEnableBidControls
            };
            _proxyBidUpdateTriggeredSource.Raise(this, proxyBidUpdateArgs);
        }
    }
}
