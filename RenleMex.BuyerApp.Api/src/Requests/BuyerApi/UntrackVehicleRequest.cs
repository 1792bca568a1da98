/*
 * Builds a DELETE with no body that stops tracking one vehicle. The registration number, sale code
 * and inventory id are held until SetLink, which puts the registration number into the link's path
 * and the other two into its query. The URI stays unset before that.
 */
using System;
using System.Net.Http;
using System.Web;
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Requests;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    /// <summary>
    /// Stops tracking the vehicle named by its registration number, filled into the link's "{vrm}".
    /// </summary>
    public class UntrackVehicleRequest : BuyerAppApiRequest<VoidResponse>, IResolvableRequest
    {
        private const string VrmPlaceholder = "{vrm}";
        private readonly string _registrationNumber;
        private readonly string _saleCode;
        private readonly string _inventoryId;

        public UntrackVehicleRequest(string registrationNumber, string saleCode, string inventoryId)
        {
            _registrationNumber = registrationNumber;
            _saleCode = saleCode;
            _inventoryId = inventoryId;
            HttpRequest = new HttpRequestMessage { Method = HttpMethod.Delete };
        }

        public string LinkKey => "untrackvehicle";

        public string DiscoveryApiLinkKey => DiscoveryApiKeys.BuyerDiscoveryApiKey;

        public void SetLink(Link link)
        {
            var builder = new UriBuilder(link.Replace(VrmPlaceholder, _registrationNumber).Href);
            var query = HttpUtility.ParseQueryString(builder.Query);
            // Both values are set through the indexer, which replaces any parameter of the same
            // name the link already has. For example, sale S1 and id 42 append
            // ?saleCode=S1&inventoryId=42 in that order.
            query["saleCode"] = _saleCode;
            query["inventoryId"] = _inventoryId;
            builder.Query = query.ToString();
            HttpRequest.RequestUri = builder.Uri;
        }
    }
}
