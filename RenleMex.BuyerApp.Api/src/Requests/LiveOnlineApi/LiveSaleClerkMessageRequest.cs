/*
 * Builds a GET for one clerk message from the live-online service rather than the buyer service.
 * The message id and sale code wait for SetLink, which writes the id into the link's path and adds
 * the sale code under the name saleNumber. Until then the URI is unset.
 */
using System;
using System.Net.Http;
using System.Web;
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Requests;
using RenleMex.BuyerApp.Api.Data.LiveOnlineApi;

namespace RenleMex.BuyerApp.Api.Requests.LiveOnlineApi
{
    /// <summary>
    /// Fetches one clerk message of a live sale, its id filled into the "fetchmessage" link's
    /// "{messageId}".
    /// </summary>
    public class LiveSaleClerkMessageRequest : BuyerAppApiRequest<LiveSaleClerkMessage>, IResolvableRequest
    {
        private const string MessageIdPlaceholder = "{messageId}";
        private const string SaleNumberQuery = "saleNumber";
        private readonly long _messageId;
        private readonly string _saleCode;

        public LiveSaleClerkMessageRequest(long messageId, string saleCode)
        {
            _messageId = messageId;
            _saleCode = saleCode;
            HttpRequest = new HttpRequestMessage { Method = HttpMethod.Get };
        }

        public string LinkKey => LiveOnlineDiscoveryApiKeys.FetchMessage;

        public string DiscoveryApiLinkKey => DiscoveryApiKeys.LiveOnlineDiscoveryApiKey;

        public void SetLink(Link link)
        {
            // The long id is formatted by interpolation. For example, id 1234 with sale S1 turns
            // {messageId} into 1234 and then adds saleNumber=S1.
            var builder = new UriBuilder(link.Replace(MessageIdPlaceholder, $"{_messageId}").Href);
            var query = HttpUtility.ParseQueryString(builder.Query);
            query[SaleNumberQuery] = _saleCode;
            builder.Query = query.ToString();
            HttpRequest.RequestUri = builder.Uri;
        }
    }
}
