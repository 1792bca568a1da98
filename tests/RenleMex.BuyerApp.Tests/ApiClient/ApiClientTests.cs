/*
 * Tests discovery lookup, body parsing and transport-error handling in the API client against a
 * fake transport that answers by exact URI. Each test builds an HttpApiClient over a RoutedHandler
 * through Client. It then drives a UriResolver or ExecuteAsync and checks what reached the handler
 * and what was thrown. The handler holds the body dictionary it was given, not a copy. A test can
 * therefore add a route after the client exists, and the next request sees it.
 */
using System.Net;
using System.Text;
using RenleMex.ApiClient;
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.OAuth;
using Xunit;

namespace RenleMex.BuyerApp.Tests.ApiClient
{
    public class ApiClientTests
    {
        /// <summary>
        /// Fake transport that counts every request. It answers 200 with the mapped body when the
        /// absolute URI is a key, and otherwise 404 with an empty JSON object, so a send never
        /// throws.
        /// </summary>
        private class RoutedHandler : HttpMessageHandler
        {
            private readonly Dictionary<string, string> _bodies;
            /// <summary>
            /// Plain public counter, not thread-safe; these tests send one request at a time and
            /// read it after awaiting.
            /// </summary>
            public int Calls;

            public RoutedHandler(Dictionary<string, string> bodies) => _bodies = bodies;

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                Calls++;
                var found = _bodies.TryGetValue(request.RequestUri.AbsoluteUri, out var body);
                return Task.FromResult(new HttpResponseMessage(found ? HttpStatusCode.OK : HttpStatusCode.NotFound)
                {
                    RequestMessage = request,
                    Content = new StringContent(body ?? "{}", Encoding.UTF8, "application/json")
                });
            }
        }

        /// <summary>
        /// Returns the handler too, so a test can read Calls. The resolver built here is separate
        /// from any resolver a test makes itself.
        /// </summary>
        private static (HttpApiClient, RoutedHandler) Client(Dictionary<string, string> bodies)
        {
            var handler = new RoutedHandler(bodies);
            var resolver = new UriResolver(new Dictionary<string, string> { ["buyer"] = "http://127.0.0.1/discovery" });
            return (new HttpApiClient(new HttpClient(handler), resolver, new InMemoryOAuthTokenRepository()), handler);
        }

        [Fact]
        public async Task UriResolver_ReadsDiscoveryOnce_AndRefusesUnknownKeys()
        {
            var (client, handler) = Client(new Dictionary<string, string>
            {
                ["http://127.0.0.1/discovery"] = "[{\"rel\":\"lots\",\"href\":\"http://127.0.0.1/lots/{id}\"},{\"rel\":\"sales\",\"href\":\"http://127.0.0.1/sales\"}]"
            });
            // A second resolver with the same mapping. The client serves only as the way to fetch
            // discovery, so the lookups below go through this resolver's own cache.
            var resolver = new UriResolver(new Dictionary<string, string> { ["buyer"] = "http://127.0.0.1/discovery" });

            var lots = await resolver.GetLinkForKeyAsync("buyer", "lots", client);
            var sales = await resolver.GetLinkForKeyAsync("buyer", "sales", client);

            Assert.Equal("http://127.0.0.1/lots/7", lots.Replace("{id}", "7").Href);
            Assert.Equal("http://127.0.0.1/sales", sales.Href);
            // Two lookups but one request: both rels were read from the one discovery fetch.
            Assert.Equal(1, handler.Calls);
            // An unknown rel under a known key, and a key with no discovery address, both fail
            // with the resolver's exception.
            await Assert.ThrowsAsync<ApiUriResolverException>(() => resolver.GetLinkForKeyAsync("buyer", "missing", client));
            await Assert.ThrowsAsync<ApiUriResolverException>(() => resolver.GetLinkForKeyAsync("notifications", "lots", client));
        }

        [Fact]
        public async Task ApiRequest_CollectsEveryJsonErrorOfABadBody()
        {
            var (client, _) = Client(new Dictionary<string, string>
            {
                ["http://127.0.0.1/links"] = "[\"one\", 2, \"three\"]"
            });

            var ex = await Assert.ThrowsAsync<ApiParsingException>(() =>
                client.ExecuteAsync(new ApiRequest<List<int>>(HttpMethod.Get, "http://127.0.0.1/links")));

            // Of the three items, "one" and "three" cannot become int, so two errors are expected,
            // and the message must still name the later one.
            Assert.Equal(2, ex.Errors.Count);
            Assert.Contains("three", ex.Message);
        }

        [Fact]
        public async Task UriResolver_KeepsNoFailedDiscovery_SoTheNextLookupTriesAgain()
        {
            var bodies = new Dictionary<string, string>();
            var (client, _) = Client(bodies);
            var resolver = new UriResolver(new Dictionary<string, string> { ["buyer"] = "http://127.0.0.1/discovery" });

            // No route exists yet, so discovery answers 404 and the lookup fails.
            await Assert.ThrowsAsync<ApiUriResolverException>(() => resolver.GetLinkForKeyAsync("buyer", "sales", client));
            // The route added now is only reached if the failed attempt left nothing cached for
            // "buyer".
            bodies["http://127.0.0.1/discovery"] = "[{\"rel\":\"sales\",\"href\":\"http://127.0.0.1/sales\"}]";

            Assert.Equal("http://127.0.0.1/sales", (await resolver.GetLinkForKeyAsync("buyer", "sales", client)).Href);
        }

        [Fact]
        public async Task HttpApiClient_TellsTransportFailuresAsApiException_ButLetsTheCallersCancellationThrough()
        {
            // ConnectCallback throws before any request is written, so every send fails as a
            // transport error without touching a network.
            var offline = new SocketsHttpHandler { ConnectCallback = (context, token) => throw new IOException("No network") };
            var client = new HttpApiClient(new HttpClient(offline), new UriResolver(new Dictionary<string, string>()), new InMemoryOAuthTokenRepository());
            using var cancelled = new CancellationTokenSource();
            cancelled.Cancel();

            var failure = await Assert.ThrowsAsync<ApiException>(() => client.ExecuteAsync(new ApiRequest<string>(HttpMethod.Get, "http://127.0.0.1/summary")));
            // The transport failure arrives wrapped, with the HttpRequestException kept as the
            // inner exception.
            Assert.IsType<HttpRequestException>(failure.InnerException);
            // A token cancelled before the call must come out as a cancellation, not wrapped as
            // ApiException.
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() =>
                client.ExecuteAsync(new ApiRequest<string>(HttpMethod.Get, "http://127.0.0.1/summary"), cancelled.Token));
        }
    }
}
