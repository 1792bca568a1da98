using System.Net;
using System.Text;
using RenleMex.ApiClient;
using RenleMex.ApiClient.OAuth;
using RenleMex.BuyerApp.Core.Services;
using Xunit;

namespace RenleMex.BuyerApp.Tests.Core
{
    public class InvoicesAndPaymentTests
    {
        private class Handler : HttpMessageHandler
        {
            private readonly Func<HttpRequestMessage, HttpResponseMessage> _respond;
            public readonly List<Uri> Requests = new List<Uri>();

            public Handler(Func<HttpRequestMessage, HttpResponseMessage> respond) => _respond = respond;

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                Requests.Add(request.RequestUri);
                return Task.FromResult(_respond(request));
            }
        }

        private static HttpResponseMessage Json(string body) =>
            new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(body, Encoding.UTF8, "application/json") };

        private static HttpApiClient Client(Handler handler, OAuthToken token = null) =>
            new HttpApiClient(new HttpClient(handler), new UriResolver(new Dictionary<string, string> { ["buyer"] = "http://127.0.0.1/buyer/discovery" }),
                new InMemoryOAuthTokenRepository { Token = token });

        [Fact]
        public async Task FetchPaymentLink_FollowsTheRedirectToTheLinkOfThePaymentPage()
        {
            var handler = new Handler(request => request.RequestUri.AbsolutePath switch
            {
                "/buyer/invoices/7/paymentlink" => new HttpResponseMessage(HttpStatusCode.Found) { Headers = { Location = new Uri("/buyer/payments/t1", UriKind.Relative) } },
                "/buyer/payments/t1" => Json("{\"rel\":\"payment\",\"href\":\"http://127.0.0.1/web/pay/t1\"}"),
                _ => new HttpResponseMessage(HttpStatusCode.NotFound)
            });

            var link = await new RalteMexService(Client(handler)).FetchPaymentLink("http://127.0.0.1/buyer/invoices/7/paymentlink");

            Assert.Equal("http://127.0.0.1/web/pay/t1", link.Href);
            Assert.Equal(new Uri("http://127.0.0.1/buyer/payments/t1"), handler.Requests[1]);
        }

        [Fact]
        public async Task FetchInvoiceDetails_AsksInTheTokensCulture_AndAddsTheInvoiceGuide()
        {
            var handler = new Handler(request => request.RequestUri.AbsolutePath switch
            {
                "/buyer/discovery" => Json("[{\"rel\":\"getinvoicebreakdown\",\"href\":\"http://127.0.0.1/buyer/invoices/{invoiceId}\"},{\"rel\":\"getappcommunications\",\"href\":\"http://127.0.0.1/buyer/communications\"}]"),
                "/buyer/invoices/S42" => Json("{\"invoiceNumber\":\"S42\"}"),
                "/buyer/communications" => Json("{\"invoiceGuide\":\"Pay within 7 days\"}"),
                _ => new HttpResponseMessage(HttpStatusCode.NotFound)
            });
            var token = new OAuthToken { Value = "v", Type = "Bearer", Culture = "fr-FR" };

            var invoice = await new InvoicesService(Client(handler, token)).FetchInvoiceDetails("S42");

            Assert.Equal("Pay within 7 days", invoice.InvoiceGuide);
            Assert.Equal("?culture=fr-FR", handler.Requests[1].Query);
            Assert.Equal("?culture=fr-FR", handler.Requests[2].Query);
        }
    }
}
