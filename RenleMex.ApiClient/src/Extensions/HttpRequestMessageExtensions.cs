/*
 * Builds a copy of an HTTP request so the same request can be sent again. The copy keeps the
 * method, URI, version, options and headers, and takes a buffered copy of the body.
 */
using System.Collections.Generic;
using System.IO;
using System.Net.Http;

namespace RenleMex.ApiClient.Extensions
{
  public static class HttpRequestMessageExtensions
  {
    public static HttpRequestMessage Clone(this HttpRequestMessage request)
    {
      var result = new HttpRequestMessage(request.Method, request.RequestUri)
      {
        Content = Clone(request.Content),
        Version = request.Version
      };

      foreach (var option in request.Options)
      {
        result.Options.TryAdd(option.Key, option.Value);
      }

      foreach (var header in request.Headers)
      {
        result.Headers.TryAddWithoutValidation(header.Key, header.Value);
      }

      return result;
    }

    public static HttpContent Clone(this HttpContent content)
    {
      if (content == null)
        return null;

      // The body is read fully into memory, blocking until done, and the stream is rewound to
      // position 0 so the new content reads from the start.
      var tempStream = new MemoryStream();
      content.CopyToAsync(tempStream).Wait();
      tempStream.Position = 0;
      var result = new StreamContent(tempStream);

      foreach (var header in content.Headers)
      {
        result.Headers.Add(header.Key, header.Value);
      }

      return result;
    }
  }
}
