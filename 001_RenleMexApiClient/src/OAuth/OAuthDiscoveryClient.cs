/*
 * Fetches the OpenID Connect discovery document for a fixed authority with IdentityModel and wraps
 * it as OAuthDiscoveryResponse. Each call builds a new HttpClient from the handler factory and
 * disposes it afterwards, together with its handler, so the factory has to return a new handler on
 * every call.
 */
using System;
using System.Net.Http;
using IdentityModel.Client;

namespace RenleMex.ApiClient.OAuth
{
    public class OAuthDiscoveryClient : IOAuthDiscoveryClient
    {
        private readonly string _authority;

        private readonly Func<HttpMessageHandler> _httpMessageHandlerFactory;

        public OAuthDiscoveryClient(string authority) : this(authority, () => new HttpClientHandler())
        {
        }

        public OAuthDiscoveryClient(string authority, Func<HttpMessageHandler> httpMessageHandlerFactory)
        {
            _authority = authority;
            _httpMessageHandlerFactory = httpMessageHandlerFactory;
        }

        public async System.Threading.Tasks.Task<OAuthDiscoveryResponse> GetDiscoveryAsync()
        {
            using (var client = new HttpClient(_httpMessageHandlerFactory.Invoke()))
            {
                return new OAuthDiscoveryResponse(await client.GetDiscoveryDocumentAsync(_authority));
            }
        }
    }
}
