/*
 * Library-independent copy of a user-info result, with error details and shortcuts that read
 * single claims. Each shortcut takes the first claim whose lowercased type equals a given name. It
 * returns an empty string or false when Claims is null or the claim is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Claims;
using IdentityModel.Client;

namespace RenleMex.ApiClient.OAuth
{
    public class OAuthUserInfoResponse
    {
        internal OAuthUserInfoResponse(UserInfoResponse response)
        {
            Claims = response.Claims;
            IsError = response.IsError;
            Error = response.Error;
            Exception = response.Exception;
            StatusCode = response.HttpResponse?.StatusCode;
        }

        public OAuthUserInfoResponse()
        {
        }

        /// <summary>
        /// Not set by the library constructor, so it stays null unless assigned.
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

        public virtual bool HasAuctionViewClaim => FirstClaimOrDefaultOfType("peep_user")?.Value != null;

        /// <summary>
        /// Needs both a peep_user claim and a role claim whose value is tradeuser, ignoring case.
        /// For example, roles admin and TradeUser pass as long as peep_user exists.
        /// </summary>
        public virtual bool HasTradeViewClaim => HasAuctionViewClaim && (Claims?.FirstOrDefault(claim => claim.Type.ToLower() == "role" && claim.Value.ToLower() == "tradeuser") != null);

        /// <summary>
        /// Only the claim type is lowercased, so the type argument has to be passed in lowercase to
        /// match.
        /// </summary>
        private Claim FirstClaimOrDefaultOfType(string type) => Claims?.FirstOrDefault(claim => claim.Type.ToLower() == type);
    }
}
