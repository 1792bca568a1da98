/*
 * Access token value and scheme. For example, Type "Bearer" and Value "abc" become the header
 * "Authorization: Bearer abc".
 */
using System.Net.Http.Headers;
using Newtonsoft.Json;

namespace RenleMex.ApiClient.OAuth
{
    public class OAuthToken
    {
        [JsonProperty("Value")]
        public string Value { get; set; }

        [JsonProperty("Type")]
        public string Type { get; set; }
        
        public AuthenticationHeaderValue AsAuthenticationHeaderValue()
        {
            return new AuthenticationHeaderValue(Type, Value);
        }
    }
}
