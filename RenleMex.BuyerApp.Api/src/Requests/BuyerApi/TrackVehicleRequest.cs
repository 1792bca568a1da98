/*
 * Builds a POST with no body that tracks one vehicle. The registration number and inventory id are
 * kept until SetLink, which puts the registration number into the link's path and adds the
 * inventory id as a query parameter. The URI is unset until then.
 */
using System;
using System.Net.Http;
using System.Web;
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Requests;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    /// <summary>
    /// Tracks the vehicle named by its registration number, filled into the link's "{vrm}". A 409
    /// means it is already tracked.
    /// </summary>
    public class TrackVehicleRequest : BuyerAppApiRequest<VoidResponse>, IResolvableRequest
    {
        private const string VrmPlaceholder = "{vrm}";
        private readonly string _registrationNumber;
        private readonly string _inventoryId;

        public TrackVehicleRequest(string registrationNumber, string inventoryId)
        {
            _registrationNumber = registrationNumber;
            _inventoryId = inventoryId;
            HttpRequest = new HttpRequestMessage { Method = HttpMethod.Post };
        }

        public string LinkKey => "trackvehicle";

        public string DiscoveryApiLinkKey => DiscoveryApiKeys.BuyerDiscoveryApiKey;

        public void SetLink(Link link)
        {
            var builder = new UriBuilder(link.Replace(VrmPlaceholder, _registrationNumber).Href);
            var query = HttpUtility.ParseQueryString(builder.Query);
            query["inventoryId"] = _inventoryId;
            builder.Query = query.ToString();
            HttpRequest.RequestUri = builder.Uri;
        }
    }
}
