/*
 * Builds a DELETE request with no body against the href found under the getcustomeraccount link
 * key. SetLink validates the link before using its href, and the response is typed as
 * VoidResponse.
 */
using System;
using System.Net.Http;
using System.Web;
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Requests;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    public class DeleteAccountRequest : BuyerAppApiRequest<VoidResponse>, IResolvableRequest
    {
        public DeleteAccountRequest()
        {
            HttpRequest = new HttpRequestMessage
            {
                Method = HttpMethod.Delete
            };
        }

        public string LinkKey { get; } = "getcustomeraccount";

        public string DiscoveryApiLinkKey { get; } = "buyer";

        public void SetLink(Link link)
        {
            link.Validate();
            HttpRequest.RequestUri = new Uri(link.Href);
        }
    }
}
