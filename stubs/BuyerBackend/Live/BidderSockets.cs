// Stand-in for the buyer backend's live-online bidding socket: the open connections, one JSON object per text frame, sent in order.
using System.Collections.Concurrent;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Threading.Channels;
using BuyerBackend.Api;
using BuyerBackend.State;

namespace BuyerBackend.Live;

public class BidderSockets
{
    public class Connection(Sale sale, User user, WebSocket socket)
    {
        public Sale Sale { get; } = sale;
        public User User { get; } = user;
        public WebSocket Socket { get; } = socket;
        public Channel<string> Outgoing { get; } = Channel.CreateUnbounded<string>();
    }

    private readonly ConcurrentDictionary<Connection, bool> _connections = new();
    private readonly List<(Connection, string)> _outbox = [];

    /// <summary>Queues a frame; callers hold the store's lock, so the frame shows the state of that moment.</summary>
    public void Queue(Connection connection, object frame) => _outbox.Add((connection, JsonSerializer.Serialize(frame, Http.JsonOptions)));

    public void Broadcast(Sale sale, Func<User, object> frame)
    {
        foreach (var connection in _connections.Keys.Where(c => c.Sale == sale))
        {
            Queue(connection, frame(connection.User));
        }
    }

    /// <summary>Adds a connection with the frames a bidder gets on joining: the sale, the current lot's bidding, the clerk messages so far.</summary>
    public void Register(Connection connection)
    {
        _connections[connection] = true;
        var sale = connection.Sale;
        Queue(connection, Frames.Sale(sale));
        if (sale.Status == "started" && sale.CurrentLot is { } lot)
        {
            Queue(connection, Frames.Bidding(lot, sale.LotPhase, connection.User));
        }
        Queue(connection, Frames.Messages(sale));
    }

    public List<(Connection, string)> TakeOutbox()
    {
        var frames = _outbox.ToList();
        _outbox.Clear();
        return frames;
    }

    public void Send(IEnumerable<(Connection Connection, string Json)> frames)
    {
        foreach (var (connection, json) in frames)
        {
            connection.Outgoing.Writer.TryWrite(json);
        }
    }

    /// <summary>Runs one connection until either side closes it: writes queued frames, answers heartbeats, hands bids to the engine.</summary>
    public async Task RunAsync(Connection connection, SaleEngine engine, CancellationToken stopping)
    {
        var pump = Task.Run(async () =>
        {
            await foreach (var json in connection.Outgoing.Reader.ReadAllAsync(stopping))
            {
                if (connection.Socket.State != WebSocketState.Open)
                {
                    break;
                }
                await connection.Socket.SendAsync(Encoding.UTF8.GetBytes(json), WebSocketMessageType.Text, true, stopping);
            }
        }, stopping);
        try
        {
            var buffer = new byte[4096];
            while (connection.Socket.State == WebSocketState.Open && !stopping.IsCancellationRequested)
            {
                using var message = new MemoryStream();
                WebSocketReceiveResult result;
                do
                {
                    result = await connection.Socket.ReceiveAsync(buffer, stopping);
                    message.Write(buffer, 0, result.Count);
                }
                while (!result.EndOfMessage);
                if (result.MessageType == WebSocketMessageType.Close)
                {
                    await connection.Socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
                    break;
                }
                Handle(connection, engine, Encoding.UTF8.GetString(message.ToArray()));
            }
        }
        catch (Exception e) when (e is WebSocketException or OperationCanceledException)
        {
        }
        finally
        {
            _connections.TryRemove(connection, out _);
            connection.Outgoing.Writer.TryComplete();
            await pump.ContinueWith(_ => { });
        }
    }

    private void Handle(Connection connection, SaleEngine engine, string text)
    {
        System.Text.Json.Nodes.JsonNode? frame;
        try
        {
            frame = System.Text.Json.Nodes.JsonNode.Parse(text, new System.Text.Json.Nodes.JsonNodeOptions { PropertyNameCaseInsensitive = true });
        }
        catch (JsonException)
        {
            return;
        }
        if (string.Equals(frame.Str("type"), "HEARTBEAT", StringComparison.OrdinalIgnoreCase))
        {
            connection.Outgoing.Writer.TryWrite(JsonSerializer.Serialize(Frames.HeartBeat(frame.Long("uuid") ?? 0), Http.JsonOptions));
        }
        else if (frame.Long("lotId") is { } lotId && frame.Long("amount") is { } amount)
        {
            engine.PlaceSocketBid(connection, lotId, amount);
        }
    }
}
