using RenleMex.ApiClient;
using RenleMex.ApiClient.Data;

namespace RenleMex.ApiClient.Requests
{
  /// <summary>
  /// A request whose address comes from link discovery; SetLink supplies it before the request is
  /// sent.
  /// </summary>
  public interface IResolvableRequest
  {
    string LinkKey { get; } // Has to be the auction mapping in order to work
    string DiscoveryApiLinkKey { get; } // Has to be the auction mapping in order to work

    void SetLink(Link link);
  }
}
