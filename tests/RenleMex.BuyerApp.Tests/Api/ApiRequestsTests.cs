using System.Net;
using System.Text;
using RenleMex.ApiClient;
using RenleMex.ApiClient.OAuth;
using RenleMex.BuyerApp.Api.Requests.BuyerApi;
using Xunit;

namespace RenleMex.BuyerApp.Tests.Api
{
    public class ApiRequestsTests
    {
        private class RecordingHandler : HttpMessageHandler
        {
            private readonly Dictionary<string, string> _bodiesByPath;
            public readonly List<Uri> Requests = new List<Uri>();

            public RecordingHandler(Dictionary<string, string> bodiesByPath) => _bodiesByPath = bodiesByPath;

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                Requests.Add(request.RequestUri);
                var found = _bodiesByPath.TryGetValue(request.RequestUri.AbsolutePath, out var body);
                return Task.FromResult(new HttpResponseMessage(found ? HttpStatusCode.OK : HttpStatusCode.NotFound)
                {
                    RequestMessage = request,
                    Content = new StringContent(body ?? "{}", Encoding.UTF8, "application/json")
                });
            }
        }

        [Fact]
        public async Task SearchVehiclesRequest_ResolvesItsLinkByDiscovery_AndSendsFiltersAndAdditionalQuery()
        {
            var handler = new RecordingHandler(new Dictionary<string, string>
            {
                ["/buyer/discovery"] = "[{\"rel\":\"searchvehicles\",\"href\":\"http://127.0.0.1/buyer/search/vehicles?pageSize=20\"}]",
                ["/buyer/search/vehicles"] = "{\"totalResults\":2,\"items\":[{\"vrm\":\"AB12CDE\"},{\"vrm\":\"XY34ZZZ\"}]}"
            });
            var resolver = new UriResolver(new Dictionary<string, string> { ["buyer"] = "http://127.0.0.1/buyer/discovery" });
            var client = new HttpApiClient(new HttpClient(handler), resolver, new InMemoryOAuthTokenRepository());
            var filters = new Dictionary<string, IReadOnlyList<string>>
            {
                ["Make"] = new List<string> { "Ford", "BMW" },
                ["Mileage"] = new List<string> { "0mi..20000mi" }
            };
            var additionalQuery = new Dictionary<string, string> { ["sort"] = "PriceAscending", ["pageSize"] = "2" };

            var response = await client.ExecuteAsync(new SearchVehiclesRequest(filters, additionalQuery));

            Assert.Equal(new Uri("http://127.0.0.1/buyer/discovery"), handler.Requests[0]);
            Assert.Equal("?pageSize=2&Make=Ford&Make=BMW&Mileage=0mi..20000mi&sort=PriceAscending", handler.Requests[1].Query);
            Assert.Equal(2, response.DeserializedResponse.TotalResults);
            Assert.Equal("XY34ZZZ", response.DeserializedResponse.Items[1].Vrm);
        }
    }
}
