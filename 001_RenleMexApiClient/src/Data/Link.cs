/*
 * Plain JSON link object with "rel" and "href" fields; Clone returns a new Link carrying the same
 * two strings.
 */
using Newtonsoft.Json;

namespace RenleMex.ApiClient.Data
{
    public class Link
    {
        [JsonProperty("rel")]
        public string Rel { get; set; }
        [JsonProperty("href")]
        public string Href { get; set; }

        public Link Clone()
        {
            return new Link
            {
                Rel = this.Rel,
                Href = this.Href
            };
        }
    }
}
