/*
 * Asks a fixed Limelight stream-manager URL to subscribe to one stream and deserializes the stream
 * name, scope, server address, host and region from the reply.
 */
using RenleMex.ApiClient.Data;
using Newtonsoft.Json;
using System;
using System.Net.Http;

namespace RenleMex.BuyerApp.Api.Requests.LiveOnlineApi
{
    public class LimelightSubscribeResponse
    {
        [JsonProperty( "name" )]
        public string Name { get; set; }

        [JsonProperty( "scope" )]
        public string Scope { get; set; }

        [JsonProperty( "serverAddress" )]
        public string ServerAddress { get; set; }

        [JsonProperty( "hostName" )]
        public string HostName { get; set; }

        [JsonProperty( "region" )]
        public string Region { get; set; }
    }

    public class LimelightSubscribeRequest : BuyerAppApiRequest<LimelightSubscribeResponse>
    {
        private const string SubscribeUrl = "https://{shortName}.rts.llnwi.net/streammanager/api/3.1/event/limelightlive/{shortName}/{streamName}?action=subscribe";

        public LimelightSubscribeRequest(string shortName, string streamName)
        {
            // No app authorization is attached to this call, and a failure on it does not raise
            // the session-expired event.
            ShouldAddAuthorization = false;
            ShouldTriggerSessionExpiredEvent = false;
            // shortName fills the placeholder in both the host and the path of the template, and
            // streamName fills the last path segment. Text that cannot form a valid URI makes the
            // Uri constructor below throw.
            var lightStreamerUrl = new Link() { Href = SubscribeUrl }
                .Replace( "{shortName}", shortName )
                .Replace( "{streamName}", streamName );
            var uri = new Uri( lightStreamerUrl.Href );
            HttpRequest = new HttpRequestMessage { Method = HttpMethod.Get, RequestUri = uri };
        }
    }
}
