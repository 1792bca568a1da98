/*
 * Keeps the token only in a property; loading returns that value, which may be null.
 */
namespace RenleMex.ApiClient.OAuth
{
  public class InMemoryOAuthTokenRepository : IOAuthTokenRepository
  {
    public OAuthToken Token { get; set; }

    public Task<OAuthToken> LoadTokenAsync() => Task.FromResult(Token);
  }
}
