using System.Diagnostics;
using BuyerBackend;

namespace RenleMex.BuyerApp.Tests
{
    /// <summary>
    /// The backend stand-in as the test projects start it: on the fixed loopback ports of Core's
    /// AppConfiguration.json, its sale clock stepped by the tests. The test projects run in parallel,
    /// so each holds a lock across processes while its backend runs.
    /// </summary>
    public static class TestBackend
    {
        /// <summary>The seeded trade buyer's sign-in.</summary>
        public const string Trader = "trader@buyer.example", TraderPassword = "Trade-Buyer-1";

        /// <summary>Runs the function on the backend stand-in's state under the state's lock, to read it or change it; returns what the function returns.</summary>
        public static T UnderLock<T>(this BackendServer backend, Func<BuyerBackend.State.BackendState, T> use)
        {
            lock (backend.State.Sync)
                return use(backend.State);
        }

        /// <summary>Changes the backend stand-in's state under the state's lock.</summary>
        public static void UnderLock(this BackendServer backend, Action<BuyerBackend.State.BackendState> change) => backend.UnderLock(s =>
        {
            change(s);
            return 0;
        });

        public static async Task<(BackendServer Server, IDisposable Lock)> StartAsync()
        {
            var backendLock = await TakeLockAsync();
            var certificate = CreateCertificate();
            var server = await BackendServer.StartAsync(new BackendOptions
            {
                ConfigPath = Path.Combine(Root(), "RenleMex.BuyerApp.Core", "src", "Configuration", "Resources", "AppConfiguration.json"),
                CertificatePath = certificate,
                CertificateKeyPath = Path.ChangeExtension(certificate, ".key"),
                TickMilliseconds = 0,
                SaleStartDelaySeconds = 0
            });
            return (server, backendLock);
        }

        private static async Task<FileStream> TakeLockAsync()
        {
            while (true)
            {
                try
                {
                    return new FileStream(Path.Combine(Path.GetTempPath(), "renlemex-backend.lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                }
                catch (IOException)
                {
                    await Task.Delay(200);
                }
            }
        }

        /// <summary>The start script makes (once) the certificate of the live-online port and has this machine trust it.</summary>
        private static string CreateCertificate()
        {
            var start = new ProcessStartInfo("bash", $"\"{Path.Combine(Root(), "stubs", "BuyerBackend", "start.sh")}\" --cert-only")
            {
                RedirectStandardOutput = true
            };
            using var process = Process.Start(start);
            var path = process.StandardOutput.ReadToEnd().Trim();
            process.WaitForExit();
            return path;
        }

        private static string Root([System.Runtime.CompilerServices.CallerFilePath] string source = "")
        {
            var root = Path.GetDirectoryName(source);
            while (!File.Exists(Path.Combine(root, "RenleMex.BuyerApp.slnx")))
                root = Path.GetDirectoryName(root);
            return root;
        }
    }
}
