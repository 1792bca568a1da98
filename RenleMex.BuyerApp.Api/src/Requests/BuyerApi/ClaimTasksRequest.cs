/*
 * Builds a GET request for the tasks of one claim. When SetLink runs, the claim id is put into the
 * resolved link in place of the "{claimId}" text.
 */
using System;
using System.Net.Http;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Requests;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    public class ClaimTasksRequest : BuyerAppApiRequest<ClaimTasksResponse>, IResolvableRequest
    {
        private const string ClaimIdPlaceholder = "{claimId}";
        private string _claimId;

        public ClaimTasksRequest(string claimId)
        {
            _claimId = claimId;
            HttpRequest = new HttpRequestMessage
            {
                Method = HttpMethod.Get
            };
        }

        public string LinkKey { get; } = "getclaimtasks";

        public string DiscoveryApiLinkKey { get; } = "buyer";

        public void SetLink(Link link)
        {
            // A null claim id is swapped for an empty string, so Link.Replace always receives a
            // string value.
            HttpRequest.RequestUri = new Uri(link.Replace(ClaimIdPlaceholder, _claimId ?? string.Empty).Href);
        }
    }
}
