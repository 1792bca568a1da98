/*
 * Declares one readable and writable OAuthToken property for holding a token.
 */
namespace RenleMex.ApiClient.OAuth
{
    public interface IOAuthTokenRepository
    {
        OAuthToken Token { get; set; }
    }
}
