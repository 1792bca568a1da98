/*
 * Shape of an error body: its "error" JSON field maps to Error.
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
