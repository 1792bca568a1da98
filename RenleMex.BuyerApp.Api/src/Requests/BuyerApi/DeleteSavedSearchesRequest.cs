/*
 * Builds a DELETE for several saved searches in one call. The ids are kept as given and read only
 * when SetLink builds the address, so a lazy sequence is enumerated at that point, not in the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Web;
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Requests;

namespace RenleMex.BuyerApp.Api.Requests.BuyerApi
{
    /// <summary>
    /// Deletes saved searches; each id goes in its own "ids" parameter.
    /// </summary>
    public class DeleteSavedSearchesRequest : BuyerAppApiRequest<VoidResponse>, IResolvableRequest
    {
        private const string IdsQuery = "ids";
        private readonly IEnumerable<string> _ids;

        public DeleteSavedSearchesRequest(IEnumerable<string> ids)
        {
            _ids = ids;
            HttpRequest = new HttpRequestMessage { Method = HttpMethod.Delete };
        }

        public string LinkKey => "deletesavedsearches";

        public string DiscoveryApiLinkKey => DiscoveryApiKeys.BuyerDiscoveryApiKey;

        public void SetLink(Link link)
        {
            link.Validate();
            var builder = new UriBuilder(link.Href);
            var query = HttpUtility.ParseQueryString(builder.Query);
            foreach (var id in _ids)
            {
                // Add, unlike the indexer, keeps earlier values: ids "a" and "b" give ids=a&ids=b,
                // and an ids value already on the link is kept as well. An empty sequence adds
                // nothing.
                query.Add(IdsQuery, id);
            }
            builder.Query = query.ToString();
            HttpRequest.RequestUri = builder.Uri;
        }
    }
}
