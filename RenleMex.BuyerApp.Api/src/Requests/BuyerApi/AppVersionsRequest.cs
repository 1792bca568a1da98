/*
 * Builds a GET whose platform name is stored at construction and added as the "platform" query
 * parameter once SetLink receives the link.
 */
using System;
using System.Net.Http;
using System.Web;
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Requests;
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    /// <summary>
    /// Fetches the latest and the minimum app versions for a platform, such as "Android".
    /// </summary>
    public class AppVersionsRequest : BuyerAppApiRequest<AppVersions>, IResolvableRequest
    {
        private const string PlatformQuery = "platform";
        private readonly string _platformName;

        public AppVersionsRequest(string platformName)
        {
            _platformName = platformName;
            HttpRequest = new HttpRequestMessage { Method = HttpMethod.Get };
        }

        public string LinkKey => "getappversions";

        public string DiscoveryApiLinkKey => DiscoveryApiKeys.BuyerDiscoveryApiKey;

        public void SetLink(Link link)
        {
            link.Validate();
            // The link's query is parsed and rewritten rather than appended to, so any parameters
            // already in Href are kept.
            var builder = new UriBuilder(link.Href);
            var query = HttpUtility.ParseQueryString(builder.Query);
            // Indexer assignment replaces a platform value already on the link. For example,
            // "?platform=x" with "Android" becomes "?platform=Android".
            query[PlatformQuery] = _platformName;
            builder.Query = query.ToString();
            HttpRequest.RequestUri = builder.Uri;
        }
    }
}
