/*
 * Holds a relation and address read from JSON, and derives new links by plain text substitution in
 * the address. Each derived address must parse as an absolute URI before it is returned.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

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
        Rel = Rel,
        Href = Href
      };
    }
  }

  public static class LinkExtensions
  {
    public static Link Replace(this Link link, string key, string value)
    {
      return Replace(link, new KeyValuePair<string, string>(key, value));
    }

    public static Link Replace(this Link link, params KeyValuePair<string, string>[] replacements)
    {
      if (link == null)
      {
        throw new InvalidLinkException(link);
      }

      var href = link.Href;

      foreach (var replacement in replacements) 
      {
        href = href.Replace(replacement.Key, replacement.Value);
      }

      var newLink = new Link { Rel = link.Rel, Href = href };
      Validate(newLink);

      return newLink;
    }

    /// <summary>
    /// A null link, a null address, or a relative or malformed address all end as
    /// InvalidLinkException, because the Uri constructor's exception is caught and replaced.
    /// </summary>
    public static void Validate(this Link link)
    {
      try
      {
        var _ = new Uri(link?.Href);
      }
      catch
      {
        throw new InvalidLinkException(link);
      }
    }
  }
}
