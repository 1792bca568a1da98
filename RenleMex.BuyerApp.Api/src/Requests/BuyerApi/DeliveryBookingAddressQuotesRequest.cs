/*
 * Builds a GET request for delivery quotes for one vehicle in one sale, optionally for a given
 * address. The three values are stored at construction, and SetLink writes them into the validated
 * link's query and then sets the URI.
 */
using System;
using System.Net.Http;
using System.Web;
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Requests;
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    public class DeliveryBookingAddressQuotesRequest : BuyerAppApiRequest<DeliveryQuotes>, IResolvableRequest
    {
        private const string SaleCodeQuery = "saleCode";
        /// <summary>
        /// The query key is plural, although a single identifier string is sent under it.
        /// </summary>
        private const string VehicleIdentifierQuery = "vehicleIdentifiers";
        private const string AddressKeyQuery = "addressKey";
        private readonly string _saleCode;
        private readonly string _vehicleIdentifier;
        /// <summary>
        /// Optional; it is null when the constructor gets no address key.
        /// </summary>
        private readonly string _addressKey;

        public DeliveryBookingAddressQuotesRequest(string saleCode, string vehicleIdentifier, string addressKey = null)
        {
            _saleCode = saleCode;
            _vehicleIdentifier = vehicleIdentifier;
            _addressKey = addressKey;
            HttpRequest = new HttpRequestMessage
            {
                Method = HttpMethod.Get
            };
        }

        /// <inheritdoc />
        public string LinkKey { get; } = "getmultiplequotesbyaddress";

        /// <inheritdoc />
        public string DiscoveryApiLinkKey { get; } = "buyer";

        /// <inheritdoc />
        public void SetLink(Link link)
        {
            link.Validate();
            var builder = new UriBuilder(link.Href);
            var query = HttpUtility.ParseQueryString(builder.Query);
            query[SaleCodeQuery] = _saleCode;
            query[VehicleIdentifierQuery] = _vehicleIdentifier;
            // Each indexer assignment here replaces any parameter of the same name already in the
            // link instead of adding another.
            query[AddressKeyQuery] = _addressKey;
            builder.Query = query.ToString();
            HttpRequest.RequestUri = builder.Uri;
        }
    }
}
