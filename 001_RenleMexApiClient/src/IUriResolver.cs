using System.Threading.Tasks;
using RenleMex.ApiClient.Data;

namespace RenleMex.ApiClient
{
    /// <summary>
    /// Resolves link keys through a discovery resource, caching links it has already resolved.
    /// </summary>
    public interface IUriResolver
    {
        /// <summary>
        /// Attemps to Resolve the link for the specified <paramref name="key"/> using the <paramref name="apiClient"/>.
        /// Requests the Discovery API to check if the requested link has been resolved before <see cref="CurrentLinks"/>, and
        /// if so, it uses the found link; otherwise it'll request it to the Discovery API and validates it before setting it
        /// to the request an adding it to <see cref="CurrentLinks"/>
        /// </summary>
        /// <param name="key">The link key</param>
        /// <param name="apiClient">The API Client</param>
        Task<Link> GetLinkForKeyAsync(string discoveryApiKey, string key, IApiClient apiClient, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
    }
}
