/*
 * Wraps the buyer delivery API calls. Each method builds one request object from its arguments,
 * sends it through the injected IApiClient, and returns the deserialized body or part of it.
 * Delivery statuses are paged: FetchDeliveryStatusesAsync returns the first page, and
 * FetchDeliveryStatusesNextPageAsync returns the next page from a page already fetched. Apart from
 * the client, no state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Api.Data;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Api.Requests.BuyerApi;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Persistence;

namespace RenleMex.BuyerApp.Core.Services
{
    public class DeliveriesService : IDeliveriesService
    {
        private const string InvalidCASNumberExceptionBody = "InvalidCasAccountNumber";
        private const string TransportRateCalculatorBadRequestExceptionBody = "TransportRateCalculatorBadRequest";

        private readonly IApiClient _apiClient;

        public DeliveriesService(IApiClient apiClient)
        {
            _apiClient = apiClient;
        }

        public async Task<DeliveryVehicles> FetchDeliveryStatusesAsync(string sessionId, string filter = null, string sortDirection = null, string sort = null, string q = null, CancellationToken cancellationToken = default)
        {
            var sessionReference = sessionId;
            // The optional filter, sort direction, sort and query values default to null and go
            // into the request unchanged; sessionId is passed as the session reference.
            var apiRequest = new DeliveryStatusesByNextPageRequest(sessionReference, filter, sortDirection, sort, q);
            
            // ConfigureAwait(false) lets the continuation run off the caller's synchronization
            // context. The booking and address methods below await without it and take no
            // cancellation token.
            var response = await _apiClient
                .ExecuteAsync(apiRequest, cancellationToken)
                .ConfigureAwait(false);
            
            return response.DeserializedResponse;
        }

        public async Task<DeliveryVehicles> FetchDeliveryStatusesNextPageAsync(DeliveryVehicles deliveryVehicles, CancellationToken cancellationToken = default)
        {
            // The next page is found from the data of the page passed in, not from the original
            // filter and sort arguments.
            var getNextPageLink = deliveryVehicles.GetNextPageLink();
            var apiRequest = new DeliveryStatusesByLinkRequest(getNextPageLink);

            var response = await _apiClient
                .ExecuteAsync(apiRequest, cancellationToken)
                .ConfigureAwait(false);

            return response.DeserializedResponse;
        }

        public async Task<DeliveryQuotes> GetQuoteByAddress(string saleCode, string vehicleIdentifier, string addressKey = null)
        {
            // addressKey defaults to null and is passed to the request as given.
            var apiRequest = new DeliveryBookingAddressQuotesRequest(saleCode, vehicleIdentifier, addressKey);
            var response = await _apiClient.ExecuteAsync(apiRequest);

            return response.DeserializedResponse;
        }

        public async Task<List<DeliveryAddress>> FetchAddressesAsync(string postCode, string saleCode, string vehicleIdentifiers)
        {
            var apiRequest = new AddressesByPostCodeRequest(postCode, saleCode, vehicleIdentifiers);
            var response = await _apiClient.ExecuteAsync(apiRequest);

            // Only the Addresses list of the deserialized body is returned; the rest of the
            // response is dropped.
            return response.DeserializedResponse.Addresses;
        }

        public async Task AddAddress(string postCode, string addressKey)
        {
            var apiRequest = new AddAddressRequest(postCode, addressKey);
            // The response is awaited but not returned, so the caller only sees completion or an
            // exception.
            await _apiClient.ExecuteAsync(apiRequest);
        }

        public async Task<BookDeliveryResponse> BookDeliveryAsync(
            string quoteId,
            string addressKey,
            string contactName,
            string phoneNumber,
            string comment)
        {
            var apiRequest = new BookDeliveryRequest(quoteId, addressKey, contactName, phoneNumber, comment);
            var response = await _apiClient.ExecuteAsync(apiRequest);

            return response.DeserializedResponse;
        }

        public class TransportCalculatorException : Exception
        {
            public TransportCalculatorException()
            {
            }
        }
    }
}
