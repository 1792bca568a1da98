/*
 * Fetches user information from a given user endpoint for an access token.
 */
using System.Threading.Tasks;
using RenleMex.ApiClient.Data;

namespace RenleMex.ApiClient.OAuth
{
    public interface IOAuthUserInfoClient
    {
        Task<OAuthUserInfoResponse> GetUserAsync(string userEndpoint, string accessToken);
    }
}
