/*
 * Provides string helpers for truncation and for checking, extending and escaping absolute URIs.
 * UriAddQuery checks with IsValidUri first, so invalid input comes back unchanged instead of
 * throwing.
 */
using System;
using System.Web;

namespace RenleMex.BuyerApp.Core.Extensions
{
    public static class StringExtensions
    {
        public static string Truncate(this string value, int maxLength)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            // maxLength must be non-negative. A value of maxLength at or above the length returns
            // the string as-is, so Truncate("abc", 5) gives "abc".
            return value.Length > maxLength ? value.Substring(0, maxLength) : value;
        }

        public static bool IsValidUri(this string value)
        {
            try
            {
                // The Uri constructor accepts only absolute URIs, so a relative path or null makes
                // this return false.
                _ = new Uri(value);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static string UriAddQuery(this string value, string key, string content)
        {
            if (value.IsValidUri())
            {
                var uriBulder = new UriBuilder(value);
                var queryString = HttpUtility.ParseQueryString(uriBulder.Query);
                // Assigning by key replaces any existing value for that key instead of adding a
                // second one.
                queryString[key] = content;
                uriBulder.Query = queryString.ToString();

                return uriBulder.Uri.ToString();
            }
            else
            {
                return value;
            }
        }

        public static string UriEncode(this string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            else
            {
                // Unlike UriAddQuery, a non-empty value that isn't a valid absolute URI is not
                // checked here and makes this constructor throw.
                var uri = new Uri(value);
                return uri.GetComponents(UriComponents.HttpRequestUrl | UriComponents.Fragment, UriFormat.UriEscaped);
            }
        }
    }
}
