/*
 * Maps the "error" field of a JSON error body to a string.
 */
using Newtonsoft.Json;

namespace RenleMex.ApiClient.Data
{
  public class ApiError
  {
    [JsonProperty("error")]
    public string Error { get; set; }
  }
}
