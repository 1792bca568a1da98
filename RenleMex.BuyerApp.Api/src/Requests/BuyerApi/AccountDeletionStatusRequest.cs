/*
 * Builds a GET request for the buyer account's deletion status, which stays without a URI until
 * SetLink receives a link.
 */
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Requests;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using System;
using System.Net.Http;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    public class AccountDeletionStatusRequest : BuyerAppApiRequest<AccountDeletionStatus>, IResolvableRequest
    {
        public AccountDeletionStatusRequest()
            : base()
        {
            HttpRequest = new HttpRequestMessage { Method = HttpMethod.Get };
        }

        public string LinkKey => "getcustomeraccount";

        public string DiscoveryApiLinkKey => "buyer";

        public void SetLink(Link link)
        {
            link.Validate();

            // Validates the link, then appends "/status" to its href, so a link of .../account
            // becomes .../account/status.
            HttpRequest.RequestUri = new Uri($"{link.Href}/status");
        }
    }
}
