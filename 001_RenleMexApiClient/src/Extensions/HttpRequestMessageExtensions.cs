/*
 * Makes a copy of an HTTP request that can be sent again. It copies the method, URI, version,
 * properties and headers, plus a buffered copy of the body.
 */
using System.Net.Http;

namespace RenleMex.ApiClient.Extensions
{
    public static class HttpRequestMessageExtensions
    {
        public static HttpRequestMessage Clone(this HttpRequestMessage request)
        {
            var result = new HttpRequestMessage(request.Method, request.RequestUri)
            {
                Content = request.Content.Clone(),
                Version = request.Version
            };

            foreach (var prop in request.Properties)
            {
                result.Properties.Add(prop);
            }

            foreach (var header in request.Headers)
            {
                // TryAddWithoutValidation keeps header values as they are, instead of rejecting
                // values the typed header parsers would refuse.
                result.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }

            return result;
        }

        public static HttpContent Clone(this HttpContent content)
        {
            if (content == null)
                return null;

            var ms = new System.IO.MemoryStream();
            // The body is read into memory synchronously so the copy can be replayed. Rewinding to
            // position 0 lets the new StreamContent read it from the start.
            content.CopyToAsync(ms).Wait();
            ms.Position = 0;

            var result = new StreamContent(ms);

            foreach (var header in content.Headers)
                result.Headers.Add(header.Key, header.Value);

            return result;
        }
    }
}
