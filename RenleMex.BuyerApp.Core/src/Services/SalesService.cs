/*
 * Fetches auction centre details through the API client and defines the event payload for a lost
 * connection.
 */
using System.Reactive;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Api.Requests.BuyerApi;
using RenleMex.BuyerApp.Core.Data;

namespace RenleMex.BuyerApp.Core.Services;

public class SalesService : ISalessService
{
    private readonly IApiClient _apiClient;

    public SalesService(IApiClient apiClient)
    {
        _apiClient = apiClient;
    }

    public async Task<AuctionCentreDetails?> FetchSalesAsync(CancellationToken cancellationToken)
    {
        var request = new AuctionCentreRequest();

        var response = await _apiClient.ExecuteAsync(request, cancellationToken).ConfigureAwait(false);
        // A null body is passed straight back to the caller.
        return response.DeserializedResponse;
    }
}

public class ConnectionLostEventArgs : EventArgs
{
    public ConnectionLostEventArgs(Exception? e = null)
    {
        Exception = e;
    }

    public Exception? Exception { get; }

    /// <summary>
    /// This is true only when no exception was supplied, as with the parameterless default, and any
    /// supplied exception makes it false.
    /// </summary>
    public bool DueToSocketClosed => Exception == null;
}
