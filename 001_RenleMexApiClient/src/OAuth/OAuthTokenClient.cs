/*
 * Requests tokens with the OAuth resource owner password grant through IdentityModel. It sends the
 * user's name, password and scope along with this client's id and secret. Each call creates and
 * disposes its own HttpClient from the handler factory. The token endpoint is supplied by the
 * caller, which OAuthClient takes from discovery.
 */
using System;
using System.Net.Http;
using IdentityModel.Client;

namespace RenleMex.ApiClient.OAuth
{
    public class OAuthTokenClient : IOAuthTokenClient
    {
        private readonly string _clientId;

        private readonly string _clientSecret;

        private readonly Func<HttpMessageHandler> _httpMessageHandlerFactory;

        /// <summary>
        /// Without a factory, each call gets a default HttpClientHandler.
        /// </summary>
        public OAuthTokenClient(string clientId, string clientSecret) : this(clientId, clientSecret, () => new HttpClientHandler())
        {
        }

        public OAuthTokenClient(string clientId, string clientSecret, Func<HttpMessageHandler> httpMessageHandlerFactory)
        {
            _clientId = clientId;
            _clientSecret = clientSecret;
            _httpMessageHandlerFactory = httpMessageHandlerFactory;
        }

        public async System.Threading.Tasks.Task<OAuthTokenResponse> GetTokenAsync(string tokenEndpoint, string userName, string password, string scope)
        {
            using (var client = new HttpClient(_httpMessageHandlerFactory.Invoke()))
            {
                // Errors are not thrown here; they come back inside OAuthTokenResponse for the
                // caller to check.
                return new OAuthTokenResponse(
                    await client.RequestPasswordTokenAsync(
                        new PasswordTokenRequest
                        {
                            Address = tokenEndpoint,
                            UserName = userName,
                            Password = password,
                            Scope = scope,
                            ClientId = _clientId,
                            ClientSecret = _clientSecret
                        }));
            }
        }
    }
}
