// Stand-in for the buyer backend: start-up options (where the shared configuration and the certificate are, how fast sales run).
namespace BuyerBackend;

public class BackendOptions
{
    /// <summary>Core's AppConfiguration.json; found by walking up from the working and base folders when null.</summary>
    public string? ConfigPath { get; set; }

    /// <summary>PEM certificate and key for the https (live online) port; the start script's folder when null.</summary>
    public string? CertificatePath { get; set; }
    public string? CertificateKeyPath { get; set; }

    /// <summary>One step of the sale clock; 0 stops the timer so a caller steps it with SaleEngine.Tick().</summary>
    public int TickMilliseconds { get; set; } = 1000;

    /// <summary>Seconds from start until today's clocked sales open.</summary>
    public int SaleStartDelaySeconds { get; set; } = 30;

    public int TokenLifetimeSeconds { get; set; } = 3600;

    public int ReservationMinutes { get; set; } = 10;

    /// <summary>The latest and the minimum app version codes the backend announces (major * 10000 + minor * 100 + patch); the app's 1.0.0 is 10000.</summary>
    public int LatestVersionCode { get; set; } = 10000;
    public int MinimumVersionCode { get; set; } = 10000;

    public static string DefaultCertificateFolder =>
        Path.Combine(Environment.GetEnvironmentVariable("XDG_DATA_HOME") is { Length: > 0 } xdg
            ? xdg
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share"), "renlemex-buyer-backend");

    public static BackendOptions FromArgs(string[] args)
    {
        var options = new BackendOptions();
        for (var i = 0; i + 1 < args.Length; i += 2)
        {
            var value = args[i + 1];
            switch (args[i])
            {
                case "--config": options.ConfigPath = value; break;
                case "--cert": options.CertificatePath = value; break;
                case "--key": options.CertificateKeyPath = value; break;
                case "--tick-ms": options.TickMilliseconds = int.Parse(value); break;
                case "--sale-delay": options.SaleStartDelaySeconds = int.Parse(value); break;
                case "--token-lifetime": options.TokenLifetimeSeconds = int.Parse(value); break;
                case "--reservation-minutes": options.ReservationMinutes = int.Parse(value); break;
                case "--latest-version": options.LatestVersionCode = int.Parse(value); break;
                case "--minimum-version": options.MinimumVersionCode = int.Parse(value); break;
                default: throw new ArgumentException($"Unknown option {args[i]}");
            }
        }
        return options;
    }
}
