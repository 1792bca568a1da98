/*
 * Fetches the user's claims from the user-info endpoint with IdentityModel, sending the access
 * token, and wraps the result as OAuthUserInfoResponse. Each call uses a new HttpClient built from
 * the handler factory and disposes it when done. Errors come back inside the response instead of
 * being thrown.
 */
using System;
using System.Net.Http;
using IdentityModel.Client;

namespace RenleMex.ApiClient.OAuth
{
    public class OAuthUserInfoClient : IOAuthUserInfoClient
    {
        private readonly Func<HttpMessageHandler> _httpMessageHandlerFactory;

        public OAuthUserInfoClient() : this(() => new HttpClientHandler())
        {
        }

        public OAuthUserInfoClient(Func<HttpMessageHandler> httpMessageHandlerFactory)
        {
            _httpMessageHandlerFactory = httpMessageHandlerFactory;
        }

        public async System.Threading.Tasks.Task<OAuthUserInfoResponse> GetUserAsync(string userEndpoint, string accessToken)
        {
            using (var client = new HttpClient(_httpMessageHandlerFactory.Invoke()))
            {
                return new OAuthUserInfoResponse(await client.GetUserInfoAsync(new UserInfoRequest
                {
                    Address = userEndpoint,
                    Token = accessToken
                }));
            }
        }
    }
}
