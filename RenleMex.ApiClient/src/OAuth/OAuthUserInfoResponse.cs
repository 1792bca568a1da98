/*
 * Holds the claims and error state of a user info call and derives user fields from those claims.
 * Claim types are matched case-insensitively. Each field gives an empty string or false when its
 * claim, or the whole claim list, is missing.
 */
using IdentityModel.Client;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Claims;

namespace RenleMex.ApiClient.OAuth
{
  public class OAuthUserInfoResponse
  {
    internal OAuthUserInfoResponse(UserInfoResponse userInfoResponse)
    {
      Claims = userInfoResponse.Claims;
      IsError = userInfoResponse.IsError;
      Error = userInfoResponse.Error;
      Exception = userInfoResponse.Exception;
      StatusCode = userInfoResponse.HttpResponse?.StatusCode;
    }

    public OAuthUserInfoResponse() { }

    /// <summary>
    /// Not set by the internal constructor.
    /// </summary>
    public OAuthToken Token { get; set; }
    public IEnumerable<Claim> Claims { get; set; }
    public bool IsError { get; set; }
    public string Error { get; set; }
    public Exception Exception { get; set; }
    public HttpStatusCode? StatusCode { get; set; }

    public virtual string UserId => FirstClaimOrDefaultOfType("sub")?.Value ?? string.Empty;
    public virtual string Role => FirstClaimOrDefaultOfType("role")?.Value ?? string.Empty;
    public virtual string AnalyticsId => FirstClaimOrDefaultOfType("peep_analyticsid")?.Value ?? string.Empty;
    public virtual string AnalyticsRole => FirstClaimOrDefaultOfType("user_type")?.Value ?? string.Empty;
    /// <summary>
    /// True when a peep_user claim is present, whatever its value.
    /// </summary>
    public virtual bool HasAuctionViewClaim => FirstClaimOrDefaultOfType("peep_user")?.Value != null;
    /// <summary>
    /// Needs the peep_user claim and a role claim whose value is "tradeuser" in any case; e.g. role
    /// "TradeUser" plus peep_user "1" gives true.
    /// </summary>
    public virtual bool HasTradeViewClaim => HasAuctionViewClaim && Claims?.FirstOrDefault(claim => claim.Type.ToLower() == "role" && claim.Value.ToLower() == "tradeuser") != null;

    private Claim FirstClaimOrDefaultOfType(string type)
    {
      // Lowercases each claim type and compares it with the lowercase name, so "Role" matches
      // "role"; the first match wins.
      return Claims?.FirstOrDefault(claim => claim.Type.ToLower() == type);
    }
  }
}
