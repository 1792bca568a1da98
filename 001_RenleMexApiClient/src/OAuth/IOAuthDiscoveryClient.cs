/*
 * Declares one argument-free asynchronous call returning an OAuthDiscoveryResponse.
 */
using System.Threading.Tasks;

namespace RenleMex.ApiClient.OAuth
{
    public interface IOAuthDiscoveryClient
    {
        Task<OAuthDiscoveryResponse> GetDiscoveryAsync();
    }
}
