/*
 * Drives a login flow through the injected discovery, token and user info clients. The discovery
 * document is fetched once per instance to learn the token and user info endpoints, then token and
 * user info requests use those endpoints. Every response is checked, and an error reported in a
 * response object becomes an OAuthException, or InvalidCredentialsException for rejected
 * credentials. Callers therefore only receive successful responses.
 */
using System.Threading.Tasks;

namespace RenleMex.ApiClient.OAuth
{
  public class OAuthClient : IOAuthClient
  {
    private readonly IOAuthDiscoveryClient _discoveryClient;
    private readonly IOAuthTokenClient _tokenClient;
    private readonly IOAuthUserInfoClient _userInfoClient;
    private OAuthDiscoveryResponse _discoveryResponse;
    
    public OAuthClient(IOAuthDiscoveryClient discoveryClient, IOAuthTokenClient tokenClient, IOAuthUserInfoClient userInfoClient)
    {
      _discoveryClient = discoveryClient;
      _tokenClient = tokenClient;
      _userInfoClient = userInfoClient;
    }

    /// <summary>
    /// Discovery must succeed before the token request, because it provides the token endpoint.
    /// </summary>
    public async Task<OAuthTokenResponse> LoginAsync(string username, string password, string scope)
    {
      var discoveryResponse = await GetDiscoveryResponseAsync();
      var tokenResponse = await _tokenClient.GetTokenAsync(_discoveryResponse.TokenEndpoint, username, password, scope);
      ValidateTokenResponse(tokenResponse);

      return tokenResponse;
    }

    public async Task<OAuthUserInfoResponse> GetUserInfoAsync(string accessToken)
    {
      var discoveryResponse = await GetDiscoveryResponseAsync();
      var userInfoResponse = await _userInfoClient.GetUserAsync(discoveryResponse.UserInfoEndpoint, accessToken);
      ValidateUserInfoResponse(userInfoResponse);

      return userInfoResponse;
    }

    /// <summary>
    /// Only a validated document is cached. After a failed fetch the exception propagates, nothing
    /// is stored, and the next call fetches again.
    /// </summary>
    private async Task<OAuthDiscoveryResponse> GetDiscoveryResponseAsync()
    {
      if (_discoveryResponse == null)
      {
        var discoveryResponse = await _discoveryClient.GetDiscoveryAsync();
        ValidateDiscoveryResponse(discoveryResponse);

        _discoveryResponse = discoveryResponse;
      }

      return _discoveryResponse;
    }

    private void ValidateDiscoveryResponse(OAuthDiscoveryResponse discoveryResponse)
    {
      if (discoveryResponse.IsError)
      {
        throw new OAuthException(discoveryResponse.Error, discoveryResponse.Exception, discoveryResponse.StatusCode);
      }
    }

    /// <summary>
    /// The credentials check comes first because IsInvalidCredentialsError implies IsError; in the
    /// other order the more specific exception would never be thrown.
    /// </summary>
    private void ValidateTokenResponse(OAuthTokenResponse tokenResponse)
    {
      if (tokenResponse.IsInvalidCredentialsError)
      {
        throw new InvalidCredentialsException(tokenResponse.Error, tokenResponse.Exception, tokenResponse.StatusCode.Value);
      }
      else if (tokenResponse.IsError)
      {
        throw new OAuthException(tokenResponse.Error, tokenResponse.Exception, tokenResponse.StatusCode);
      }
    }

    private void ValidateUserInfoResponse(OAuthUserInfoResponse userInfoResponse)
    {
      if (userInfoResponse.IsError)
      {
        throw new OAuthException(userInfoResponse.Error, userInfoResponse.Exception, userInfoResponse.StatusCode);
      }
    }
  }
}
