/*
 * Logs in with username, password and scope, and fetches user info for an access token.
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
