using Newtonsoft.Json;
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

    public AuthenticationHeaderValue AsAuthenticationHeaderValue()
    {
      // Type becomes the header scheme, for example "Bearer".
      return new AuthenticationHeaderValue(Type, Value);
    }
  }
}
