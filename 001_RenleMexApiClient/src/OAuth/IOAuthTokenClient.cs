/*
 * Requests an OAuth token from a given token endpoint using username, password and scope.
 */
using System.Threading.Tasks;

namespace RenleMex.ApiClient.OAuth
{
    public interface IOAuthTokenClient
    {
        Task<OAuthTokenResponse> GetTokenAsync(string tokenEndpoint, string username, string password, string scope);
    }
}
