/*
 * Fetches the discovery document from a fixed authority with IdentityModel and wraps the result,
 * including any error, in an OAuthDiscoveryResponse.
 */
using IdentityModel.Client;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace RenleMex.ApiClient.OAuth
{
  public class OAuthDiscoveryClient : IOAuthDiscoveryClient
  {
    private readonly string _authority;
    private readonly Func<HttpMessageHandler> _httpMessageHandlerFactory;

    public OAuthDiscoveryClient(string authority) : this(authority, () => new HttpClientHandler()) { }

    public OAuthDiscoveryClient(string authority, Func<HttpMessageHandler> httpMessageHandlerFactory)
    {
      _authority = authority;
      _httpMessageHandlerFactory = httpMessageHandlerFactory;
    }

    public async Task<OAuthDiscoveryResponse> GetDiscoveryAsync()
    {
      // Each call takes a fresh handler from the factory and uses a client that disposes that
      // handler when the call ends.
      using (var client = new HttpClient(_httpMessageHandlerFactory.Invoke()))
      {
        var response = await client.GetDiscoveryDocumentAsync(_authority);

        return new OAuthDiscoveryResponse(response);
      }
    }
  }
}
