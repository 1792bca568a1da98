/*
 * Maps a discovery API key and a link rel to a Link. The first lookup for a key sends a
 * DiscoveryRequest to that key's configured endpoint through the given client and caches all
 * returned links by Rel. Later lookups for that key read only the cache. An unknown API key, or a
 * rel missing from the cached links, raises ApiUriResolverException.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.Requests;

namespace RenleMex.ApiClient
{
    public class UriResolver : IUriResolver
    {
        private readonly Dictionary<string, Dictionary<string, Link>> _linksDictionary;

        private readonly Dictionary<string, string> _discoveryEndpointPaths;

        public UriResolver(Dictionary<string, string> discoveryEndpointPaths, Dictionary<string, Dictionary<string, Link>> initialCache = null)
        {
            _discoveryEndpointPaths = discoveryEndpointPaths;
            // The initial cache is copied only at the outer level; the inner per-key dictionaries
            // are shared with the caller.
            _linksDictionary = initialCache != null ? new Dictionary<string, Dictionary<string, Link>>(initialCache) : new Dictionary<string, Dictionary<string, Link>>();
        }

        public async Task<Link> GetLinkForKeyAsync(string discoveryApiKey, string key, IApiClient apiClient, CancellationToken cancellationToken = default(CancellationToken))
        {
            ValidateDiscoveryApiKey(discoveryApiKey);

            if (!_linksDictionary.ContainsKey(discoveryApiKey))
            {
                try
                {
                    var response = await apiClient.ExecuteAsync(new DiscoveryRequest(_discoveryEndpointPaths[discoveryApiKey]), cancellationToken);
                    var resultLinks = response.DeserializedResponse;

                    var links = new Dictionary<string, Link>();
                    // Add throws on a repeated Rel, which fails the whole lookup and leaves
                    // nothing cached for the key.
                    resultLinks.ForEach(l => links.Add(l.Rel, l));
                    _linksDictionary[discoveryApiKey] = links;
                }
                catch (ApiException e)
                {
                    // Failures from the discovery call are rewrapped, so callers see
                    // ApiUriResolverException, which HttpApiClient rethrows unchanged.
                    throw new ApiUriResolverException(e.Message, e);
                }
            }

            if (_linksDictionary[discoveryApiKey].TryGetValue(key, out var link))
            {
                return link.Clone();
            }

            throw new ApiUriResolverException("Uri for " + key + " not found in Discovery Api registered with key " + discoveryApiKey);
        }

        private void ValidateDiscoveryApiKey(string key)
        {
            if (!_discoveryEndpointPaths.ContainsKey(key))
            {
                throw new ApiUriResolverException("No Discovery Api registered with key " + key);
            }
        }
    }
}
