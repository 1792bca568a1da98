using Newtonsoft.Json;
using System.Globalization;
using System.Net.Http.Headers;

namespace RenleMex.ApiClient.OAuth
{
  /// <summary>
  /// The JSON names are fixed, so a stored token can still be read after a property is renamed.
  /// </summary>
  public class OAuthToken
  {
    [JsonProperty("Value")]
    public string Value { get; set; }

    [JsonProperty("Type")]
    public string Type { get; set; }

    /// <summary>
    /// The UI culture when the token was issued, e.g. "en-GB"; a stored token keeps its own.
    /// </summary>
    [JsonProperty("Culture")]
    public string Culture { get; set; } = CultureInfo.CurrentUICulture.Name;

    public AuthenticationHeaderValue AsAuthenticationHeaderValue()
    {
      // Type becomes the header scheme, for example "Bearer".
      return new AuthenticationHeaderValue(Type, Value);
    }
  }
}
