// Stand-in for the buyer backend's live-online API (served over TLS): whoami, lot headers, clerk messages, video endpoints and the bidding socket.
using BuyerBackend.Api;
using BuyerBackend.State;

namespace BuyerBackend.Live;

public class LiveOnlineRoutes(BackendConfig config, BackendState state, BidderSockets sockets, SaleEngine engine)
{
    public void Map(WebApplication app)
    {
        var lol = app.MapGroup(BackendConfig.PathOf(config.LiveOnlineBase) + "/lolapi/v1").RequireHost(BackendConfig.HostsOf(config.LiveOnlineBase));
        lol.MapGet("/users/whoami", (HttpContext c) =>
        {
            var user = c.CurrentUser();
            return Http.Json(new { id = user.Id, userName = user.Email, displayName = user.Name, privilege = user.Privilege });
        });
        lol.MapGet("/lots/{lotId:long}/header", (long lotId) => Locked(() => state.LotById(lotId) is not { } lot ? Http.Error(404, "NotFound") : Http.Json(new
        {
            lotId = lot.LotId,
            displayId = lot.LotNumber,
            registrationNumber = lot.Vrm,
            make = lot.Make,
            model = lot.Model,
            derivative = lot.Derivative,
            description = lot.Description,
            saleNumber = lot.Sale.LolCode,
        })));
        lol.MapGet("/messages", (HttpContext c) => Locked(() => Http.Json(Messages(c).Select(Message))));
        lol.MapGet("/messages/{messageId:long}", (HttpContext c, long messageId) => Locked(() =>
            Messages(c).FirstOrDefault(m => m.Id == messageId) is { } message ? Http.Json(Message(message)) : Http.Error(404, "NotFound")));
        // No sale here streams video: 204 is how the app is told there is none.
        lol.MapGet("/video-endpoints", () => Results.NoContent());
        lol.Map("/saleconnection/connect", Connect);
    }

    private IResult Locked(Func<IResult> action)
    {
        lock (state.Sync)
        {
            return action();
        }
    }

    private static string? SaleCode(HttpContext context) =>
        context.Request.Query("saleNumber") ?? context.Request.Query("saleCode") ?? context.Request.Query("sale");

    private IEnumerable<ClerkMessage> Messages(HttpContext context)
    {
        var code = SaleCode(context);
        var sale = code == null ? null : state.SaleByCode(code);
        return code == null ? state.Sales.SelectMany(s => s.Messages) : sale?.Messages ?? [];
    }

    private static object Message(ClerkMessage message) => new { id = message.Id, subject = message.Subject, messageBody = message.Body };

    /// <summary>Upgrades to the bidding socket of the sale named by saleNumber; only a bidder may join.</summary>
    private async Task Connect(HttpContext context)
    {
        if (!context.WebSockets.IsWebSocketRequest)
        {
            await Http.Error(400, "WebSocketRequired").ExecuteAsync(context);
            return;
        }
        var user = context.CurrentUser();
        Sale? sale;
        lock (state.Sync)
        {
            sale = SaleCode(context) is { } code ? state.SaleByCode(code) : null;
        }
        if (user.Privilege != "Bidder" || sale == null)
        {
            await Http.Error(user.Privilege != "Bidder" ? 403 : 404, user.Privilege != "Bidder" ? "NotABidder" : "UnknownSale").ExecuteAsync(context);
            return;
        }
        using var socket = await context.WebSockets.AcceptWebSocketAsync();
        var connection = new BidderSockets.Connection(sale, user, socket);
        List<(BidderSockets.Connection, string)> frames;
        lock (state.Sync)
        {
            sockets.Register(connection);
            frames = sockets.TakeOutbox();
        }
        sockets.Send(frames);
        await sockets.RunAsync(connection, engine, context.RequestAborted);
    }
}
