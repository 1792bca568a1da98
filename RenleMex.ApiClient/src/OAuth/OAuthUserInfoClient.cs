/*
 * Fetches the user's claims from a given user info endpoint by sending the access token, then
 * wraps the IdentityModel result in an OAuthUserInfoResponse.
 */
using IdentityModel.Client;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace RenleMex.ApiClient.OAuth
{
  public class OAuthUserInfoClient : IOAuthUserInfoClient
  {
    private readonly Func<HttpMessageHandler> _httpMessageHandlerFactory;

    public OAuthUserInfoClient() : this(() => new HttpClientHandler()) { }

    public OAuthUserInfoClient(Func<HttpMessageHandler> httpMessageHandlerFactory)
    {
      _httpMessageHandlerFactory = httpMessageHandlerFactory;
    }

    public async Task<OAuthUserInfoResponse> GetUserAsync(string userEndpoint, string accessToken)
    {
      // The request is built before the client exists; each call then uses a fresh handler that is
      // disposed with its client.
      var request = new UserInfoRequest
      {
        Address = userEndpoint,
        Token = accessToken,
      };

      using (var client = new HttpClient(_httpMessageHandlerFactory())) // Do not using the same handler as IdentityServer client
      {
        var tokenResponse = await client.GetUserInfoAsync(request);

        return new OAuthUserInfoResponse(tokenResponse);
      }
    }
  }
}
