using RenleMex.ApiClient;
using RenleMex.ApiClient.Data;
using System.Threading;
using System.Threading.Tasks;

namespace RenleMex.ApiClient
{
  /// <summary>
  /// Finds the API root through the discovery key, then returns the link for the requested key.
  /// </summary>
  public interface IUriResolver
  {
    // discoveryApiLinkKey is the key used to find the API server root path.
    // It is generally not used to make API call, which are using a constant path
    // but it is used by the third-party API to discover available services.
    // On the auction API, it is called "Discovery" (hence the name) but
    // the concept is more general and is kind of similar to IdentityServer's discovery,
    // which discover the permitted operation on the identity server endpoint. 
    // linkKey is the requested key to get the connection link that would then be used
    // to make an API call handled by the remote server.
    Task<Link> GetLinkForKeyAsync(string discoveryApiLinkKey, string linkKey, IApiClient apiClient, CancellationToken cancellationToken = default(CancellationToken));
  }
}
