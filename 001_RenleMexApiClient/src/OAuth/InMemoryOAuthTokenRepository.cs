/*
 * Keeps the current OAuth token in a property, only for the lifetime of this object.
 */
namespace RenleMex.ApiClient.OAuth
{
    public class InMemoryOAuthTokenRepository: IOAuthTokenRepository
    {
        public OAuthToken Token { get; set; }
    }
}
