/*
 * Contract for requesting a token from a given endpoint with user credentials and a scope.
 */
using System.Threading.Tasks;

namespace RenleMex.ApiClient.OAuth
{
  public interface IOAuthTokenClient
  {
    Task<OAuthTokenResponse> GetTokenAsync(string tokenEndpoint, string userName, string password, string scope);
  }
}
