// Stand-in for the buyer backend's notifications API: discovery, device registration and unregistration, and the sale-timeline hub.
using BuyerBackend.Api;
using BuyerBackend.State;

namespace BuyerBackend.Notifications;

public class NotificationRoutes(BackendConfig config, BackendState state)
{
    public void Map(WebApplication app)
    {
        var hosts = BackendConfig.HostsOf(config.NotificationsBase);
        var path = BackendConfig.PathOf(config.NotificationsBase);
        var notifications = app.MapGroup(path).RequireHost(hosts);
        notifications.MapGet("/discovery", () => Http.Json(new[]
        {
            new { rel = "register", href = $"{config.NotificationsBase}/registrations" },
            new { rel = "unregister", href = $"{config.NotificationsBase}/registrations/{{registrationId}}" },
        }));
        notifications.MapPost("/registrations", async (HttpContext c) =>
        {
            var body = await c.Body();
            var token = body.Str("deviceToken");
            if (string.IsNullOrEmpty(token))
            {
                return Http.Error(400, "DeviceTokenRequired");
            }
            var preferences = (body?["notificationPreference"] as System.Text.Json.Nodes.JsonArray ?? []).Select(n => (int)(n?.GetValue<double>() ?? 0)).ToList();
            lock (state.Sync)
            {
                // A device registers once: registering again replaces its earlier registration.
                state.Registrations.RemoveAll(r => r.Token == token);
                var registration = new DeviceRegistration($"reg-{state.NextId()}", c.CurrentUser(), token, body.Str("platform") ?? "", preferences);
                state.Registrations.Add(registration);
                return Http.Json(new { registration = registration.Id }, 201);
            }
        });
        notifications.MapDelete("/registrations/{registrationId}", (HttpContext c, string registrationId) =>
        {
            lock (state.Sync)
            {
                return state.Registrations.RemoveAll(r => r.Id == registrationId && r.User == c.CurrentUser()) > 0 ? Results.NoContent() : Http.Error(404, "NotFound");
            }
        });
        app.MapHub<SaleTimelineHub>(path + "/saletimelinehub").RequireHost(hosts);
    }
}
