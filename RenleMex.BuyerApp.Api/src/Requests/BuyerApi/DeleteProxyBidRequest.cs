/*
 * Builds a DELETE request with no body that removes the proxy bid on one registration number.
 * SetLink puts that number into the resolved link in place of "{vrm}".
 */
using System;
using System.Net.Http;
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Requests;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    public class DeleteProxyBidRequest : BuyerAppApiRequest<VoidResponse>, IResolvableRequest
    {
        private const string RegistrationNumberPlaceholder = "{vrm}";
        private readonly string _registrationNumber;

        public DeleteProxyBidRequest(string registrationNumber)
        {
            _registrationNumber = registrationNumber;
            HttpRequest = new HttpRequestMessage
            {
                Method = HttpMethod.Delete
            };
        }

        public string LinkKey { get; } = "deleteproxybid";

        public string DiscoveryApiLinkKey { get; } = "buyer";

        public void SetLink(Link link)
        {
            // This uses the same "{vrm}" placeholder text as ConfirmProxyBidRequest, so the
            // registration number fills the resolved href the same way for both bid requests.
            HttpRequest.RequestUri = new Uri(link.Replace(RegistrationNumberPlaceholder, _registrationNumber).Href);
        }
    }
}
