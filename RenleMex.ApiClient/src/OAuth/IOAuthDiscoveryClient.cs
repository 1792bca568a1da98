/*
 * Contract for fetching the discovery document that supplies the endpoints.
 */
using System.Threading.Tasks;

namespace RenleMex.ApiClient.OAuth
{
  public interface IOAuthDiscoveryClient
  {
    Task<OAuthDiscoveryResponse> GetDiscoveryAsync();
  }
}
