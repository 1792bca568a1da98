/*
 * Builds a GET for a vehicle's details. The registration number goes into the link's path through
 * "{vrm}". An inventory id and a bid timestamp go into the query only when they are non-empty. The
 * constructor only stores these values, and they become the address when SetLink is called.
 */
using System;
using System.Net.Http;
using System.Web;
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Requests;
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    /// <summary>
    /// Loads a vehicle's details by its registration number, filled into the link's "{vrm}".
    /// </summary>
    public class InventoryDetailsByRegistrationNumberRequest : BuyerAppApiRequest<InventoryDetails>, IResolvableRequest
    {
        private const string VrmPlaceholder = "{vrm}";
        private const string InventoryIdQuery = "inventoryId";
        private const string BidTimestampQuery = "bidTimestamp";
        private readonly string _registrationNumber;
        private readonly string _inventoryId;
        private readonly string _bidTimestamp;

        /// <summary>
        /// inventoryId and bidTimestamp pick one past sale of the vehicle, as for a purchase; each
        /// is sent only when given.
        /// </summary>
        public InventoryDetailsByRegistrationNumberRequest(string registrationNumber, string inventoryId = null, string bidTimestamp = null)
        {
            _registrationNumber = registrationNumber;
            _inventoryId = inventoryId;
            _bidTimestamp = bidTimestamp;
            HttpRequest = new HttpRequestMessage { Method = HttpMethod.Get };
        }

        public string LinkKey => "getinventorydetailsbyvrm";

        public string DiscoveryApiLinkKey => DiscoveryApiKeys.BuyerDiscoveryApiKey;

        public void SetLink(Link link)
        {
            var builder = new UriBuilder(link.Replace(VrmPlaceholder, _registrationNumber).Href);
            var query = HttpUtility.ParseQueryString(builder.Query);
            // A null or empty inventoryId leaves the query as the link gave it, so a value already
            // on the link survives; otherwise the indexer replaces it.
            if (!string.IsNullOrEmpty(_inventoryId))
            {
                query[InventoryIdQuery] = _inventoryId;
            }
            // Each optional value is checked on its own, so either may be sent without the other,
            // for example only bidTimestamp.
            if (!string.IsNullOrEmpty(_bidTimestamp))
            {
                query[BidTimestampQuery] = _bidTimestamp;
            }
            builder.Query = query.ToString();
            HttpRequest.RequestUri = builder.Uri;
        }
    }
}
