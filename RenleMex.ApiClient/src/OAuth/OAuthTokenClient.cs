/*
 * Requests an access token with the OAuth password grant. It sends the user's name and password
 * together with this client's id and secret, then wraps the IdentityModel result in an
 * OAuthTokenResponse.
 */
using IdentityModel.Client;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace RenleMex.ApiClient.OAuth
{
  public class OAuthTokenClient : IOAuthTokenClient
  {
    private readonly string _clientId;
    private readonly string _clientSecret;
    private readonly Func<HttpMessageHandler> _httpMessageHandlerFactory;

    public OAuthTokenClient(string clientId, string clientSecret) : this(clientId, clientSecret, () => new HttpClientHandler()) { }

    public OAuthTokenClient(string clientId, string clientSecret, Func<HttpMessageHandler> httpMessageHandlerFactory)
    {
      _clientId = clientId;
      _clientSecret = clientSecret;
      _httpMessageHandlerFactory = httpMessageHandlerFactory;
    }

    public async Task<OAuthTokenResponse> GetTokenAsync(string tokenEndpoint, string userName, string password, string scope)
    {
      using (var client = new HttpClient(_httpMessageHandlerFactory())) // Do not using the same handler as IdentityServer client
      {
        // The scope is passed through as given. Errors such as invalid_grant come back inside the
        // response rather than as exceptions, and OAuthClient checks them.
        var request = new PasswordTokenRequest
        {
          Address = tokenEndpoint,
          UserName = userName,
          Password = password,
          Scope = scope,
          ClientId = _clientId,
          ClientSecret = _clientSecret
        };

        var response = await client.RequestPasswordTokenAsync(request);

        return new OAuthTokenResponse(response);
      }
    }
  }
}
