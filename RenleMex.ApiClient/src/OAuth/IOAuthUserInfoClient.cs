/*
 * Contract for fetching user info from a given endpoint with an access token.
 */
using System.Threading.Tasks;

namespace RenleMex.ApiClient.OAuth
{
  public interface IOAuthUserInfoClient
  {
    Task<OAuthUserInfoResponse> GetUserAsync(string userEndpoint, string accessToken);
  }
}
