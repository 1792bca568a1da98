using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Web;
using Newtonsoft.Json;
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Requests;

namespace RenleMex.BuyerApp.Api.Requests.LiveOnlineApi
{
    /// <summary>
    /// The video stream of a live sale: who serves it (Provider is "limelight", "limelightv2" or
    /// "millicast"), the stream's name and token, and the provider's own settings in Options
    /// ("shortName", "version", "millicastAccountId").
    /// </summary>
    public class LiveOnlineVideInformation
    {
        [JsonProperty("provider")]
        public string Provider { get; set; }

        [JsonProperty("externalIdentifier")]
        public string ExternalIdentifier { get; set; }

        [JsonProperty("accessToken")]
        public string AccessToken { get; set; }

        [JsonProperty("options")]
        public Dictionary<string, string> Options { get; set; }
    }

    /// <summary>
    /// Fetches the video stream of a live sale from the "videoinformation" link. A 204 answer means
    /// the sale has no stream.
    /// </summary>
    public class VideoInformationRequest : BuyerAppApiRequest<LiveOnlineVideInformation>, IResolvableRequest
    {
        private const string SaleNumberQuery = "saleNumber";
        private readonly string _saleCode;

        public VideoInformationRequest(string saleCode)
        {
            _saleCode = saleCode;
            HttpRequest = new HttpRequestMessage { Method = HttpMethod.Get };
        }

        public string LinkKey => LiveOnlineDiscoveryApiKeys.VideoInformation;

        public string DiscoveryApiLinkKey => DiscoveryApiKeys.LiveOnlineDiscoveryApiKey;

        public void SetLink(Link link)
        {
            link.Validate();
            var builder = new UriBuilder(link.Href);
            var query = HttpUtility.ParseQueryString(builder.Query);
            query[SaleNumberQuery] = _saleCode;
            builder.Query = query.ToString();
            HttpRequest.RequestUri = builder.Uri;
        }
    }
}
