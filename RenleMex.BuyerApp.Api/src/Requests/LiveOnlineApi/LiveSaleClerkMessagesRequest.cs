/*
 * Builds a GET for all clerk messages of one live sale from the live-online service. The sale code
 * is kept until SetLink, which adds it to the resolved link's query under the name saleNumber. The
 * URI is unset until then.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Web;
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Requests;
using RenleMex.BuyerApp.Api.Data.LiveOnlineApi;

namespace RenleMex.BuyerApp.Api.Requests.LiveOnlineApi
{
    /// <summary>
    /// Fetches every clerk message of a live sale from the "fetchallmessages" link.
    /// </summary>
    public class LiveSaleClerkMessagesRequest : BuyerAppApiRequest<List<LiveSaleClerkMessage>>, IResolvableRequest
    {
        private const string SaleNumberQuery = "saleNumber";
        private readonly string _saleCode;

        public LiveSaleClerkMessagesRequest(string saleCode)
        {
            _saleCode = saleCode;
            HttpRequest = new HttpRequestMessage { Method = HttpMethod.Get };
        }

        public string LinkKey => LiveOnlineDiscoveryApiKeys.FetchAllMessages;

        public string DiscoveryApiLinkKey => DiscoveryApiKeys.LiveOnlineDiscoveryApiKey;

        public void SetLink(Link link)
        {
            link.Validate();
            var builder = new UriBuilder(link.Href);
            var query = HttpUtility.ParseQueryString(builder.Query);
            // Set through the indexer, so a saleNumber already in the link is replaced rather than
            // repeated. For example, sale S1 adds saleNumber=S1.
            query[SaleNumberQuery] = _saleCode;
            builder.Query = query.ToString();
            HttpRequest.RequestUri = builder.Uri;
        }
    }
}
