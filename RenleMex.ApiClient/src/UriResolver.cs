/*
 * Maps a discovery key and a relation name to a Link. Each discovery key names an endpoint; its
 * link list is fetched once through the given client, indexed by Rel and cached, so later lookups
 * for that key skip the network. A caller may pre-seed the cache, which is copied only at the top
 * level, so the inner dictionaries remain shared with the caller.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Requests;
using IdentityModel.Client;

namespace RenleMex.ApiClient
{
    public class UriResolver : IUriResolver
    {
        private readonly Dictionary<string, Dictionary<string, Link>> _linksDictionary;
        private readonly Dictionary<string, string> _discoveryEndpointPaths;

        public UriResolver(Dictionary<string, string> discoveryEndpointPaths,
            Dictionary<string, Dictionary<string, Link>> linksDictionary = null)
        {
            _discoveryEndpointPaths = discoveryEndpointPaths;
            _linksDictionary = linksDictionary != null ? new Dictionary<string, Dictionary<string, Link>>(linksDictionary) : new Dictionary<string, Dictionary<string, Link>>();
        }

        public async Task<Link> GetLinkForKeyAsync(string discoveryApiKey, string key, IApiClient apiClient, CancellationToken cancellationToken = new CancellationToken())
        {
            // An unregistered key throws before the cache is checked, so a seeded entry whose key
            // has no endpoint path can never be reached.
            ValidateDiscoveryApiKey(discoveryApiKey);

            if (!_linksDictionary.ContainsKey(discoveryApiKey))
            {
                try
                {
                    var discoveryResponse = await apiClient.ExecuteAsync(
                        new DiscoveryRequest(_discoveryEndpointPaths[discoveryApiKey]), cancellationToken);
                    var linksFromApi = discoveryResponse.DeserializedResponse;
                    var links = new Dictionary<string, Link>();
                    // Dictionary.Add throws on a repeated Rel; that ArgumentException is not an
                    // ApiException, so it escapes unwrapped and nothing is cached for the key.
                    linksFromApi.ForEach(link => links.Add(link.Rel, link));
                    _linksDictionary[discoveryApiKey] = links;
                }
                catch(ApiException ex)
                {
                    // Only ApiException failures are rewrapped, keeping the original as the inner
                    // exception; any other exception passes through unchanged.
                    throw new ApiUriResolverException(ex.Message, ex);
                }
            }

            if (_linksDictionary[discoveryApiKey].TryGetValue(key, out Link link))
            {
                return link.Clone();
            }
            // Reached when discovery succeeded but the list has no link whose Rel equals the
            // requested key.
            throw new ApiUriResolverException($"Uri for {key} not found in Discovery Api registered with key {discoveryApiKey}");
        }

        private void ValidateDiscoveryApiKey(string apiKey)
        {
            if (!_discoveryEndpointPaths.ContainsKey(apiKey))
            {
                throw new ApiUriResolverException("No Discovery Api registered with key " + apiKey);
            }
        }
    }
}
