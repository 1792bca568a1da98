/*
 * POSTs a JSON subscribe request to a fixed Millicast director endpoint and reads back a status
 * and data holding a WebSocket URL and a JWT. The body carries the stream account id and stream
 * name, with unauthorizedSubscribe always false. The caller's API key is sent as a bearer token.
 */
using RenleMex.ApiClient.Data;
using Newtonsoft.Json;
using System;
using System.Net.Http;

namespace RenleMex.BuyerApp.Api.Requests.LiveOnlineApi
{
    public class MillicastSubscribeResponse
    {
        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("data")]
        public MillicastSubscribeResponseData Data { get; set; }
    }

    public class MillicastSubscribeResponseData
    {
        [JsonProperty("wsUrl")]
        public string WsUrl { get; set; }

        [JsonProperty("jwt")]
        public string Jwt { get; set; }
    }

    public class MillicastSubscribeRequestData
    {
        [JsonProperty("streamAccountId")]
        public string StreamAccountId { get; set; }

        [JsonProperty("streamName")]
        public string StreamName { get; set; }

        [JsonProperty("unauthorizedSubscribe")]
        public bool UnauthorizedSubscribe { get; set; }
    }

    public class MillicastSubscribeRequest : BuyerAppApiRequest<MillicastSubscribeResponse>
    {
        private const string SubscribeUrl = "https://director.millicast.com/api/director/subscribe";

        public MillicastSubscribeRequest(string streamAccountId, string streamName, string apiKey)
        {
            // The bearer header added below is the only authorization on this request, so the base
            // adds none and failures do not raise the session-expired event.
            ShouldAddAuthorization = false;
            ShouldTriggerSessionExpiredEvent = false;
            var apiUrl = new Link() { Href = SubscribeUrl };
            var uri = new Uri(apiUrl.Href);
            // The body is serialized once, here in the constructor, so the JSON sent is fixed from
            // this point on.
            var requestData = new MillicastSubscribeRequestData()
            {
                StreamAccountId = streamAccountId,
                StreamName = streamName,
                UnauthorizedSubscribe = false
            };
            HttpRequest = new HttpRequestMessage
            {
                Method = HttpMethod.Post,
                RequestUri = uri,
                Content = new StringContent(JsonConvert.SerializeObject(requestData), System.Text.Encoding.UTF8, "application/json")
            };
            // Headers.Add checks the Authorization value, so an apiKey with characters not allowed
            // in a header makes this line throw.
            HttpRequest.Headers.Add("Authorization", $"Bearer {apiKey}");
        }
    }
}
