/*
 * Looks up a claim value by type, ignoring case. It returns the first match's value, or an empty
 * string when the claims are null or none match.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;

namespace RenleMex.BuyerApp.Core.Extensions
{
    public static class OAuthExtensions
    {
        public static string OAuthProperty(this IEnumerable<Claim> claims, string name) =>
            claims
                ?.FirstOrDefault(claim => claim.Type.ToLowerInvariant() == name.ToLowerInvariant())
                ?.Value ?? string.Empty;
    }
}
