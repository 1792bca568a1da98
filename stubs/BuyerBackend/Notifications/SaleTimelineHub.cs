// Stand-in for the buyer backend's sale-timeline hub: a client joins a branch and then gets that branch's sale updates from the sale clock.
using Microsoft.AspNetCore.SignalR;

namespace BuyerBackend.Notifications;

public class SaleTimelineHub : Hub
{
    /// <summary>The app calls Join("", branchCode); the first argument is unused.</summary>
    public Task Join(string unused, string branchCode) => Groups.AddToGroupAsync(Context.ConnectionId, branchCode);
}
