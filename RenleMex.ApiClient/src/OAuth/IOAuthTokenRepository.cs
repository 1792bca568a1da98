/*
 * Contract for holding the current token and loading it asynchronously.
 */
namespace RenleMex.ApiClient.OAuth
{
  public interface IOAuthTokenRepository
  {
    OAuthToken Token { get; set; }
    Task<OAuthToken> LoadTokenAsync();
  }
}
