using RenleMex.ApiClient.Data;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace RenleMex.ApiClient
{
  /// <summary>
  /// Keeps unauthorized requests so they can be run again or cancelled after the user signs in
  /// again.
  /// </summary>
  public interface IApiClient
  {
    EventHandler SessionExpiredEvent { get; set; }
    Task<ApiResponse<T>> ExecuteAsync<T>(ApiRequest<T> request, CancellationToken cancellationToken = default(CancellationToken));
    void ExecuteUnauthorizedRequests();
    void CancelUnauthorizedRequests();
  }
}
