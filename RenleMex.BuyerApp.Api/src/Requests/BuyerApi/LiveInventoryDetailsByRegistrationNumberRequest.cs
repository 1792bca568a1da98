using System;
using System.Net.Http;
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Requests;
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    /// <summary>
    /// Loads the details of the vehicle on sale in a live sale, by its registration number filled
    /// into the link's "{vrm}".
    /// </summary>
    public class LiveInventoryDetailsByRegistrationNumberRequest : BuyerAppApiRequest<LiveInventoryDetails>, IResolvableRequest
    {
        private const string VrmPlaceholder = "{vrm}";
        private readonly string _registrationNumber;

        public LiveInventoryDetailsByRegistrationNumberRequest(string registrationNumber)
        {
            _registrationNumber = registrationNumber;
            HttpRequest = new HttpRequestMessage { Method = HttpMethod.Get };
        }

        public string LinkKey => "getliveinventorydetailsbyvrm";

        public string DiscoveryApiLinkKey => DiscoveryApiKeys.BuyerDiscoveryApiKey;

        public void SetLink(Link link)
        {
            HttpRequest.RequestUri = new Uri(link.Replace(VrmPlaceholder, _registrationNumber).Href);
        }
    }
}
