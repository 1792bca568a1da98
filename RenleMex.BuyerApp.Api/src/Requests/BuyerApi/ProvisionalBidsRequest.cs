/*
 * Builds a GET for a session's provisional bids. The session id is held from construction and
 * written into the link's query by SetLink, which must run before the message has an address.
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
    /// Fetches the buyer's provisional bids for a session.
    /// </summary>
    public class ProvisionalBidsRequest : BuyerAppApiRequest<ProvisionalBidsResults>, IResolvableRequest
    {
        private const string SessionIdQuery = "sessionId";
        private readonly string _sessionId;

        public ProvisionalBidsRequest(string sessionId)
        {
            _sessionId = sessionId;
            HttpRequest = new HttpRequestMessage { Method = HttpMethod.Get };
        }

        public string LinkKey => "getprovisionalbids";

        public string DiscoveryApiLinkKey => DiscoveryApiKeys.BuyerDiscoveryApiKey;

        public void SetLink(Link link)
        {
            link.Validate();
            var builder = new UriBuilder(link.Href);
            var query = HttpUtility.ParseQueryString(builder.Query);
            // The indexer replaces a sessionId already on the link, so exactly one is sent,
            // holding the value given here.
            query[SessionIdQuery] = _sessionId;
            builder.Query = query.ToString();
            HttpRequest.RequestUri = builder.Uri;
        }
    }
}
