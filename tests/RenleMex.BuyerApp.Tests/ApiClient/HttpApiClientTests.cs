/*
 * Tests how HttpApiClient handles 401 replies. By default a refused request raises
 * SessionExpiredEvent and waits, and ExecuteUnauthorizedRequests sends it again with whatever
 * token the repository then holds. The constructor gives each test a fresh fake server, a token
 * store holding "old" and a client, so _expired starts at zero. The fake server decides only by
 * the bearer token, so replacing the stored token is enough to turn refusals into successes.
 */
using System.Net;
using System.Text;
using RenleMex.ApiClient;
using RenleMex.ApiClient.OAuth;
using RenleMex.BuyerApp.Tests.Jobs;
using Xunit;

namespace RenleMex.BuyerApp.Tests.ApiClient
{
    public class HttpApiClientTests
    {
        /// <summary>Answers 200 to the token "new" and 401 to any other; records each request's token and body.</summary>
        private class TokenCheckingHandler : HttpMessageHandler
        {
            public readonly List<(string Token, string Body)> Seen = new();

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                // Parameter is the part after the scheme, e.g. "old" for "Bearer old"; it is null
                // when no Authorization header was sent.
                var token = request.Headers.Authorization?.Parameter;
                var body = request.Content == null ? null : await request.Content.ReadAsStringAsync(cancellationToken);
                // Locked because resent requests can reach the handler at the same time.
                lock (Seen)
                    Seen.Add((token, body));
                var valid = token == "new";
                return new HttpResponseMessage(valid ? HttpStatusCode.OK : HttpStatusCode.Unauthorized)
                {
                    RequestMessage = request,
                    Content = new StringContent(valid ? "\"done\"" : "{\"error\":\"invalid_token\"}", Encoding.UTF8, "application/json")
                };
            }
        }

        private readonly TokenCheckingHandler _server = new();
        private readonly InMemoryOAuthTokenRepository _tokens = new() { Token = new OAuthToken { Type = "Bearer", Value = "old" } };
        private readonly HttpApiClient _client;
        /// <summary>
        /// Counted with Interlocked because the event is raised from the request tasks, not the
        /// test thread.
        /// </summary>
        private int _expired;

        public HttpApiClientTests()
        {
            _client = new HttpApiClient(new HttpClient(_server), new UriResolver(new Dictionary<string, string>()), _tokens);
            _client.SessionExpiredEvent += (sender, e) => Interlocked.Increment(ref _expired);
        }

        private static ApiRequest<string> Get(string path) => new(HttpMethod.Get, "http://127.0.0.1/" + path);

        [Fact]
        public async Task Unauthorized_ParksEachRequest_UntilSignedInAgain_ThenResendsItWithTheNewToken()
        {
            var note = new ApiRequest<string>(HttpMethod.Put, "http://127.0.0.1/notes/AB12CDE");
            note.HttpRequest.Content = new StringContent("{\"note\":\"Scratched door\"}", Encoding.UTF8, "application/json");

            var tracked = _client.ExecuteAsync(Get("tracked"));
            var saved = _client.ExecuteAsync(note);
            // Each 401 raises the event once, so two means both requests are parked. Neither task
            // may finish while the token is still "old".
            await Screen.Until(() => _expired == 2, "both requests parked");
            Assert.False(tracked.IsCompleted || saved.IsCompleted);

            _tokens.Token = new OAuthToken { Type = "Bearer", Value = "new" };
            // Called after the token is replaced, so the resent requests pick up "new".
            _client.ExecuteUnauthorizedRequests();

            Assert.Equal("done", (await tracked.WaitAsync(TimeSpan.FromSeconds(10))).DeserializedResponse);
            Assert.Equal("done", (await saved.WaitAsync(TimeSpan.FromSeconds(10))).DeserializedResponse);
            // The PUT went out again with its original body, so its content could still be read on
            // the second send.
            Assert.Contains(("new", "{\"note\":\"Scratched door\"}"), _server.Seen);
        }

        /// <summary>Parked requests that fail when nobody signs in again are SessionReauthenticationServiceTests'.</summary>
        [Fact]
        public async Task Unauthorized_IsThrownWhereTheRequestOptsOut()
        {
            var summary = Get("summary");
            // With the flag off, the 401 reaches the caller as ApiResponseException carrying the
            // parsed error body, and no event is raised.
            summary.ShouldTriggerSessionExpiredEvent = false;
            var refused = await Assert.ThrowsAsync<ApiResponseException>(() => _client.ExecuteAsync(summary));
            Assert.Equal("invalid_token", refused.ResponseObject.Error);
            Assert.Equal(0, _expired);
        }
    }
}
