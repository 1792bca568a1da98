/*
 * Tests BiddingService's proxy bid calls against a fake server built per service, checking which
 * events it raises and what body it sends. Service wires a handler that records every request body
 * into _bodies and answers discovery with a single deleteproxybid link template. It then accepts
 * or refuses every other request, depending on takesBids. Both lists are instance fields, so each
 * test sees only its own requests and events. The events are recorded as text, so one assertion
 * checks their order and arguments.
 */
using System.Net;
using System.Text;
using RenleMex.ApiClient;
using RenleMex.ApiClient.OAuth;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Services;
using Xunit;

namespace RenleMex.BuyerApp.Tests.Core
{
    public class BiddingServiceTests
    {
        private const string Vrm = "AB12 CDE";
        private readonly List<string> _events = new List<string>();
        private readonly List<string> _bodies = new List<string>();

        private class Handler : HttpMessageHandler
        {
            private readonly Func<HttpRequestMessage, HttpResponseMessage> _respond;

            public Handler(Func<HttpRequestMessage, HttpResponseMessage> respond) => _respond = respond;

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken) =>
                Task.FromResult(_respond(request));
        }

        private static HttpResponseMessage Json(HttpStatusCode status, string body) =>
            new HttpResponseMessage(status) { Content = new StringContent(body, Encoding.UTF8, "application/json") };

        /// <summary>A bidding service whose server takes every bid, or refuses every one.</summary>
        private BiddingService Service(bool takesBids)
        {
            var client = new HttpApiClient(new HttpClient(new Handler(request =>
            {
                // The handler delegate is synchronous, so the body is read with Result. The
                // discovery GET has no content, so only bid requests are recorded.
                if (request.Content != null)
                    _bodies.Add(request.Content.ReadAsStringAsync().Result);
                if (request.RequestUri.AbsolutePath == "/buyer/discovery")
                    return Json(HttpStatusCode.OK, "[{\"rel\":\"deleteproxybid\",\"href\":\"http://127.0.0.1/buyer/proxybids/{vrm}\"}]");
                if (!takesBids)
                    return Json(request.Method == HttpMethod.Delete ? HttpStatusCode.NotFound : HttpStatusCode.BadRequest, "{\"error\":\"BidTooLow\"}");
                // Accepting server: DELETE gets an empty 204, and any other request a success
                // body.
                return request.Method == HttpMethod.Delete ? new HttpResponseMessage(HttpStatusCode.NoContent) : Json(HttpStatusCode.OK, "{\"isSuccess\":true}");
            })), new UriResolver(new Dictionary<string, string> { ["buyer"] = "http://127.0.0.1/buyer/discovery" }),
                new InMemoryOAuthTokenRepository { Token = new OAuthToken { Value = "v", Type = "Bearer" } });
            var service = new BiddingService(client);
            service.UpdateProxyBidSuccessfullyEvent += (s, e) => _events.Add($"updated {e.RegistrationNumber} {e.Amount}");
            service.DeleteProxyBidSuccessfullyEvent += (s, e) => _events.Add($"deleted {e.RegistrationNumber}");
            return service;
        }

        /// <summary>
        /// Placing is handed its URL directly. Deletion is handed only the registration, and the
        /// fake discovery offers the deleteproxybid template for it.
        /// </summary>
        private static Task<BidResponse> PlaceProxyBid(BiddingService service, decimal amount = 1250m) =>
            service.PlaceProxyBidAsync("http://127.0.0.1/buyer/inventory/INV-1/proxybid", amount, Vrm, "GBP",
                new SignificantFields { Language = "en-GB", Fields = new Dictionary<string, object>() }, new DateTime(2030, 1, 1));

        /// <summary>The vehicle pages mark a proxy bid placed or deleted on these events, so a refusal raises none.</summary>
        [Fact]
        public async Task ProxyBidEvents_FollowOnlyWhatTheServerTook()
        {
            var refusing = Service(takesBids: false);
            await Assert.ThrowsAsync<ApiResponseException>(() => PlaceProxyBid(refusing));
            await Assert.ThrowsAsync<ApiResponseException>(() => refusing.DeleteProxyBidAsync(Vrm));
            Assert.Empty(_events);

            var taking = Service(takesBids: true);
            await PlaceProxyBid(taking);
            await taking.DeleteProxyBidAsync(Vrm);

            // Event amounts are the pounds passed in, 1250, while the request body carries pence.
            Assert.Equal(new[] { $"updated {Vrm} 1250", $"deleted {Vrm}" }, _events);
        }

        /// <summary>The server takes a proxy bid's amount in pence, so pounds and pence both reach it.</summary>
        [Fact]
        public async Task ProxyBid_IsSentInPence()
        {
            await PlaceProxyBid(Service(takesBids: true), 1250.50m);
            // 1250.50 × 100 = 125050. Single requires exactly one recorded body, the place
            // request, and the trailing comma pins the whole number.
            Assert.Contains("\"amount\":125050,", _bodies.Single());
        }
    }
}
