// Stand-in for the buyer backend: the addresses and client credentials it shares with the app, read from Core's AppConfiguration.json.
using System.Text.Json;

namespace BuyerBackend;

public class BackendConfig
{
    private const string RelativePath = "RenleMex.BuyerApp.Core/src/Configuration/Resources/AppConfiguration.json";

    public string SsoBase { get; private init; } = "";
    public string BuyerBase { get; private init; } = "";
    public string NotificationsBase { get; private init; } = "";
    public string LiveOnlineBase { get; private init; } = "";
    public string WebBase { get; private init; } = "";
    public string ClientId { get; private init; } = "";
    public string ClientSecret { get; private init; } = "";

    public static BackendConfig Load(string? path)
    {
        path ??= Find() ?? throw new FileNotFoundException($"{RelativePath} not found; pass --config");
        using var document = JsonDocument.Parse(File.ReadAllText(path));
        var root = document.RootElement;
        string Get(string name) => root.GetProperty(name).GetString()!.TrimEnd('/');
        var buyerDiscovery = root.GetProperty("DiscoveryEndpointPaths").GetProperty("buyer").GetString()!;
        return new BackendConfig
        {
            SsoBase = Get("SsoUri"),
            BuyerBase = buyerDiscovery.Substring(0, buyerDiscovery.LastIndexOf('/')),
            NotificationsBase = Get("NotificationsApiBaseUrl"),
            LiveOnlineBase = Get("LiveOnlineBaseUrl"),
            WebBase = Get("AuctionViewBaseUrl"),
            ClientId = Get("ClientId"),
            ClientSecret = Get("ClientSecret"),
        };
    }

    private static string? Find()
    {
        foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
        {
            for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                var candidate = Path.Combine(dir.FullName, RelativePath);
                if (File.Exists(candidate))
                {
                    return candidate;
                }
            }
        }
        return null;
    }

    public IEnumerable<Uri> Bases => new[] { SsoBase, BuyerBase, NotificationsBase, LiveOnlineBase, WebBase }.Select(b => new Uri(b));

    /// <summary>The path part of a base address, e.g. "/buyer".</summary>
    public static string PathOf(string baseUrl) => new Uri(baseUrl).AbsolutePath.TrimEnd('/');

    /// <summary>The Host header values a base address is reached under, for RequireHost.</summary>
    public static string[] HostsOf(string baseUrl)
    {
        var port = new Uri(baseUrl).Port;
        return new[] { $"127.0.0.1:{port}", $"localhost:{port}" };
    }
}
