/*
 * Fills placeholder text in a link's Href and checks that the result parses as an absolute URI.
 * The single-pair Replace forwards to the params overload, which leaves the input link unchanged
 * and returns a new, validated Link.
 */
using System;
using System.Collections.Generic;

namespace RenleMex.ApiClient.Data
{
    public static class LinkExtensions
    {
        public static Link Replace(this Link link, string placeholder, string value)
        {
            return Replace(link, new[]
            {
                new KeyValuePair<string, string>(placeholder, value)
            });
        }

        public static Link Replace(this Link link, params KeyValuePair<string, string>[] placeholderValuePairs)
        {
            if (link == null)
            {
                throw new InvalidLinkException(link);
            }

            var href = link.Href;

            foreach (var kvp in placeholderValuePairs)
            {
                // Pairs apply in order, so {a}->"x{b}" then {b}->"1" turns "{a}" into "x1".
                href = href.Replace(kvp.Key, kvp.Value);
            }

            var newLink = new Link
            {
                Rel = link.Rel,
                Href = href
            };

            Validate(newLink);
            return newLink;
        }

        public static void Validate(this Link link)
        {
            try
            {
                new Uri(link?.Href);
            }
            catch
            {
                // A null link or Href and unparsable text all end up here.
                throw new InvalidLinkException(link);
            }
        }
    }
}
