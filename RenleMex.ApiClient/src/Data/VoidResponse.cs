using System.Linq;

namespace RenleMex.ApiClient.Data
{
  /// <summary>
  /// A model representing an empty response where there is no data returned
  /// from the API server. This can be used when the result from an API endpoint
  /// isn't interesting to the client.
  /// </summary>
  /// <remarks>
  /// We need this because the ApiClient library is generic over the response type
  /// so we need this to represent an empty response when using the strong type on
  /// requests.
  /// </remarks>
  public sealed class VoidResponse
  {
    /// <summary>
    /// No state; an instance only stands for a body that carries no data.
    /// </summary>
    public VoidResponse() { }
  }
}
