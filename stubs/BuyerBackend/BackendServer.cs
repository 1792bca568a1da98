// Stand-in for the buyer backend: builds and starts the whole server (in a process of its own or inside a test) on 127.0.0.1 only.
using System.Net;
using System.Security.Cryptography.X509Certificates;
using BuyerBackend.Api;
using BuyerBackend.Live;
using BuyerBackend.Notifications;
using BuyerBackend.Sso;
using BuyerBackend.State;
using BuyerBackend.Web;

namespace BuyerBackend;

public sealed class BackendServer : IAsyncDisposable
{
    private BackendServer(WebApplication app, BackendState state, SaleEngine engine, IReadOnlyList<string> urls)
    {
        App = app;
        State = state;
        Engine = engine;
        Urls = urls;
    }

    public WebApplication App { get; }

    /// <summary>The in-memory store; tests may read it (under State.Sync) to check what a call changed.</summary>
    public BackendState State { get; }

    /// <summary>The sale clock; with TickMilliseconds 0 a test steps it with Engine.Tick().</summary>
    public SaleEngine Engine { get; }

    public IReadOnlyList<string> Urls { get; }

    public static async Task<BackendServer> StartAsync(BackendOptions options)
    {
        var server = Build(options);
        await server.App.StartAsync();
        server.Engine.Start();
        return server;
    }

    public static BackendServer Build(BackendOptions options)
    {
        var config = BackendConfig.Load(options.ConfigPath);
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        var urls = new List<string>();
        var ports = config.Bases.GroupBy(uri => (uri.Scheme, uri.Port)).Select(group => group.Key).ToList();
        var certificate = ports.Any(p => p.Scheme == "https") ? LoadCertificate(options) : null;
        builder.WebHost.ConfigureKestrel(kestrel =>
        {
            foreach (var (scheme, port) in ports)
            {
                kestrel.Listen(IPAddress.Loopback, port, listen =>
                {
                    if (scheme == "https")
                    {
                        listen.UseHttps(certificate!);
                    }
                });
                urls.Add($"{scheme}://127.0.0.1:{port}");
            }
        });
        builder.Services.AddSignalR().AddNewtonsoftJsonProtocol();
        builder.Services.AddSingleton(options);
        builder.Services.AddSingleton(config);
        builder.Services.AddSingleton(_ =>
        {
            var state = new BackendState(options);
            Seed.Fill(state, DateTime.UtcNow);
            return state;
        });
        builder.Services.AddSingleton<SignInService>();
        builder.Services.AddSingleton<Views>();
        builder.Services.AddSingleton<BidderSockets>();
        builder.Services.AddSingleton<SaleEngine>();
        builder.Services.AddSingleton<BuyerRoutes>();
        builder.Services.AddSingleton<AccountRoutes>();
        builder.Services.AddSingleton<NotificationRoutes>();
        builder.Services.AddSingleton<LiveOnlineRoutes>();
        builder.Services.AddSingleton<WebPages>();

        var app = builder.Build();
        app.UseWebSockets();
        var signIn = app.Services.GetRequiredService<SignInService>();
        app.Use(async (context, next) =>
        {
            if (NeedsToken(config, context.Request.Path))
            {
                if (signIn.Authenticate(context) is not { } user)
                {
                    await Http.Error(401, "invalid_token").ExecuteAsync(context);
                    return;
                }
                context.Items[Http.UserItem] = user;
            }
            await next();
        });
        signIn.Map(app);
        app.Services.GetRequiredService<BuyerRoutes>().Map(app);
        app.Services.GetRequiredService<AccountRoutes>().Map(app);
        app.Services.GetRequiredService<NotificationRoutes>().Map(app);
        app.Services.GetRequiredService<LiveOnlineRoutes>().Map(app);
        app.Services.GetRequiredService<WebPages>().Map(app);
        return new BackendServer(app, app.Services.GetRequiredService<BackendState>(), app.Services.GetRequiredService<SaleEngine>(), urls);
    }

    /// <summary>Every API route needs a valid token, except the discovery documents and the payment redirect (its path carries a one-time token).</summary>
    private static bool NeedsToken(BackendConfig config, PathString path)
    {
        bool Under(string baseUrl, out PathString rest) => path.StartsWithSegments(BackendConfig.PathOf(baseUrl), StringComparison.OrdinalIgnoreCase, out rest);
        if (Under(config.BuyerBase, out var buyer))
        {
            return buyer != "/discovery" && !buyer.StartsWithSegments("/payments");
        }
        if (Under(config.NotificationsBase, out var notifications))
        {
            return notifications != "/discovery";
        }
        return Under(config.LiveOnlineBase, out var lol) && lol.StartsWithSegments("/lolapi");
    }

    private static X509Certificate2 LoadCertificate(BackendOptions options)
    {
        var certificate = options.CertificatePath ?? Path.Combine(BackendOptions.DefaultCertificateFolder, "localhost.crt");
        var key = options.CertificateKeyPath ?? Path.Combine(BackendOptions.DefaultCertificateFolder, "localhost.key");
        if (!File.Exists(certificate) || !File.Exists(key))
        {
            throw new FileNotFoundException($"No TLS certificate at {certificate} (key {key}): run stubs/BuyerBackend/start.sh --cert-only, or pass --cert and --key.");
        }
        return X509Certificate2.CreateFromPemFile(certificate, key);
    }

    public async ValueTask DisposeAsync()
    {
        Engine.Dispose();
        await App.StopAsync();
        await App.DisposeAsync();
    }
}
