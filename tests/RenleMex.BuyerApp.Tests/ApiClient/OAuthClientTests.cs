/*
 * Checks that OAuthClient login marks a transport failure as a connectivity issue and a server
 * refusal as not one, against the configured sign-in service. Each client's discovery, token and
 * user-info parts take handlers from one factory that reads the online flag. Flipping the flag
 * therefore changes the transport of handlers made afterwards without rebuilding anything.
 */
using RenleMex.ApiClient.OAuth;
using RenleMex.BuyerApp.Core.Configuration;
using RenleMex.BuyerApp.Tests.Jobs;
using Xunit;

namespace RenleMex.BuyerApp.Tests.ApiClient
{
    [Collection(AppCollection.Name)]
    public class OAuthClientTests
    {
        /// <summary>
        /// Fails every send as a transport error, standing in for a device with no connection.
        /// </summary>
        private class Offline : HttpMessageHandler
        {
            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken) =>
                throw new HttpRequestException("No network");
        }

        /// <summary>
        /// The login screen tells three refusals apart: wrong credentials (covered by the sign-in
        /// job), no connection (Retry signs in once the network is back) and any other refusal.
        /// </summary>
        [Fact]
        public async Task Login_TellsNoConnectionAndARefusedClientApartFromWrongCredentials()
        {
            var config = AppConfiguration.Current;
            var online = false;
            // The lambda reads online each time it runs, not when it is created.
            Func<HttpMessageHandler> handlers = () => online ? new HttpClientHandler() : new Offline();
            OAuthClient Client(string secret) => new(new OAuthDiscoveryClient(config.SsoUri, handlers),
                new OAuthTokenClient(config.ClientId, secret, handlers), new OAuthUserInfoClient(handlers));
            var client = Client(config.ClientSecret);

            var offline = await Assert.ThrowsAsync<OAuthException>(() => client.LoginAsync(TestBackend.Trader, TestBackend.TraderPassword, config.Scope));
            Assert.True(offline.IsConnectivityIssue);
            online = true;
            // The client whose first login failed offline must sign in once the network is back,
            // so that failure blocks no later attempt.
            Assert.NotEmpty((await client.LoginAsync(TestBackend.Trader, TestBackend.TraderPassword, config.Scope)).Token.Value);

            // A wrong client secret reaches the server and is refused there, so it must not count
            // as a connectivity issue.
            var refused = await Assert.ThrowsAsync<OAuthException>(() => Client("not-the-secret").LoginAsync(TestBackend.Trader, TestBackend.TraderPassword, config.Scope));
            Assert.False(refused.IsConnectivityIssue);
        }
    }
}
