using RenleMex.ApiClient.Data;
using RenleMex.ApiClient.OAuth;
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
    IOAuthTokenRepository OAuthTokenRepository { get; }
    Task<ApiResponse<T>> ExecuteAsync<T>(ApiRequest<T> request, CancellationToken cancellationToken = default(CancellationToken));
    /// <summary>
    /// Like ExecuteAsync, but Response is the address the answer points to: where a redirect that
    /// the handler followed led, or the Location of one it did not follow (returned, not thrown).
    /// </summary>
    Task<ApiResponse<T>> ExecuteNtpAsync<T>(ApiRequest<T> request, CancellationToken cancellationToken = default(CancellationToken));
    void ExecuteUnauthorizedRequests();
    void CancelUnauthorizedRequests();
  }
}
