// Stand-in for the buyer backend: command-line entry; the app itself is built in BackendServer.
using BuyerBackend;

var server = await BackendServer.StartAsync(BackendOptions.FromArgs(args));
Console.WriteLine($"Buyer backend stand-in listening on {string.Join(", ", server.Urls)}");
await server.App.WaitForShutdownAsync();
