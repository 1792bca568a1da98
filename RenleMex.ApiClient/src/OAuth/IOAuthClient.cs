/*
 * Contract for password login with a scope and for fetching user info by access token.
 */
using System.Threading.Tasks;

namespace RenleMex.ApiClient.OAuth
{
  public interface IOAuthClient
  {
    Task<OAuthTokenResponse> LoginAsync(string username, string password, string scope);
    Task<OAuthUserInfoResponse> GetUserInfoAsync(string accessToken);
  }
}
