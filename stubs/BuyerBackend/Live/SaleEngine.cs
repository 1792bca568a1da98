// Stand-in for the buyer backend's sale clock: runs the lots of physical and live sales, the rival bidders and proxy bids, and tells the sockets and the hub.
using BuyerBackend.Api;
using BuyerBackend.Notifications;
using BuyerBackend.State;
using Microsoft.AspNetCore.SignalR;

namespace BuyerBackend.Live;

public class SaleEngine(BackendState state, BidderSockets sockets, IHubContext<SaleTimelineHub> hub) : IDisposable
{
    private const int QuietTicksToGoingOnce = 3;
    private const int QuietTicksToGoingTwice = 5;
    private const int QuietTicksToHammer = 7;
    private const int TicksBetweenLots = 2;

    private readonly Random _random = new(99);
    private Timer? _timer;
    private readonly List<(string Method, string Group, object Payload)> _hubOutbox = [];

    public void Start()
    {
        if (state.Options.TickMilliseconds > 0)
        {
            _timer = new Timer(_ => Tick(), null, state.Options.TickMilliseconds, state.Options.TickMilliseconds);
        }
    }

    public void Dispose() => _timer?.Dispose();

    /// <summary>One step of the clock for every sale: start due sales, take rival and proxy bids, call the lot, hammer it, move on.</summary>
    public void Tick()
    {
        List<(BidderSockets.Connection, string)> frames;
        List<(string Method, string Group, object Payload)> hubMessages;
        lock (state.Sync)
        {
            state.Tick++;
            var now = DateTime.UtcNow;
            foreach (var sale in state.Sales.Where(s => s.Clocked))
            {
                Advance(sale, now);
            }
            state.DecideProvisionalBids();
            foreach (var sale in state.Sales.Where(s => s.Channel == "tender" && s.Status != "ended" && s.End <= now))
            {
                sale.Lots.Where(l => l.Status == "available").ToList().ForEach(state.Hammer);
                sale.Status = "ended";
            }
            frames = sockets.TakeOutbox();
            hubMessages = [.. _hubOutbox];
            _hubOutbox.Clear();
        }
        sockets.Send(frames);
        foreach (var (method, group, payload) in hubMessages)
        {
            _ = hub.Clients.Group(group).SendAsync(method, payload);
        }
    }

    /// <summary>A bid sent over a bidder's socket, taken by the rules of the buyer API; a refused one gets the lot's state back.</summary>
    public void PlaceSocketBid(BidderSockets.Connection connection, long lotId, long amountPence)
    {
        List<(BidderSockets.Connection, string)> frames;
        lock (state.Sync)
        {
            var sale = connection.Sale;
            var lot = sale.CurrentLot;
            if (lot == null || lot.LotId != lotId || sale.LotPhase == "Hammered" || state.PlaceBid(lot, connection.User, amountPence, "Online") != null)
            {
                if (lot != null)
                {
                    sockets.Queue(connection, Frames.Bidding(lot, sale.LotPhase, connection.User));
                }
            }
            else
            {
                BidTaken(sale, lot);
            }
            frames = sockets.TakeOutbox();
        }
        sockets.Send(frames);
    }

    private void Advance(Sale sale, DateTime now)
    {
        if (sale.Status == "notstarted" && now >= sale.Start)
        {
            sale.Status = "started";
            MoveToLot(sale, 0);
            return;
        }
        if (sale.Status != "started" || sale.CurrentLot is not { } lot)
        {
            return;
        }
        // The clerk opens the sale a step after its first lot came up, once the bidders' apps have had its details.
        if (sale.Messages.Count == 0)
        {
            AddMessage(sale, "PRE_CANNED_SALE_STARTING", sale.Name);
        }
        sale.QuietTicks++;
        if (sale.LotPhase == "Hammered")
        {
            if (sale.QuietTicks >= TicksBetweenLots)
            {
                MoveToLot(sale, sale.CurrentIndex + 1);
            }
            return;
        }
        if (ProxyBid(lot) || RivalBid(lot))
        {
            BidTaken(sale, lot);
            return;
        }
        var phase = sale.QuietTicks switch
        {
            >= QuietTicksToHammer => "Hammered",
            >= QuietTicksToGoingTwice => "GoingTwice",
            >= QuietTicksToGoingOnce => "GoingOnce",
            _ => "OnSale",
        };
        if (phase == sale.LotPhase)
        {
            return;
        }
        sale.LotPhase = phase;
        if (phase == "Hammered")
        {
            state.Hammer(lot);
            sale.QuietTicks = 0;
        }
        sockets.Broadcast(sale, user => Frames.Bidding(lot, phase, user));
        if (phase == "Hammered")
        {
            var code = lot.Status switch { "sold" => "PRE_CANNED_LOT_SOLD", "provisional" => "PRE_CANNED_LOT_PROVISIONAL", _ => "PRE_CANNED_LOT_NOT_SOLD" };
            AddMessage(sale, code, $"lot {lot.LotNumber}, {lot.Description}");
        }
    }

    private void BidTaken(Sale sale, Lot lot)
    {
        var previous = lot.Bids.Count > 1 ? lot.Bids[^2].AmountPence : lot.StartPence;
        sale.LotPhase = "OnSale";
        sale.QuietTicks = 0;
        sockets.Broadcast(sale, user => Frames.Bidding(lot, "OnSale", user));
        var increment = BackendState.IncrementPence(lot.CurrentBid!.AmountPence);
        if (increment != BackendState.IncrementPence(previous))
        {
            sockets.Broadcast(sale, _ => Frames.BidScale(increment));
        }
    }

    /// <summary>The highest live proxy bid of someone other than the high bidder bids the minimum for its owner.</summary>
    private bool ProxyBid(Lot lot)
    {
        var minimum = BackendState.MinimumBidPence(lot);
        var proxy = state.ProxyBids
            .Where(p => p.Lot == lot && p.Status == "active" && p.Expiry > DateTime.UtcNow && p.AmountPence >= minimum && p.User != lot.CurrentBid?.User)
            .OrderByDescending(p => p.AmountPence).FirstOrDefault();
        return proxy != null && state.PlaceBid(lot, proxy.User, minimum, "Online") == null;
    }

    /// <summary>The hall and other online bidders, taking turns, bid the minimum now and then up to the lot's rival ceiling.</summary>
    private bool RivalBid(Lot lot)
    {
        var minimum = BackendState.MinimumBidPence(lot);
        if (minimum > lot.RivalCeilingPence || _random.Next(3) == 0)
        {
            return false;
        }
        var source = lot.CurrentBid is { User: null, Source: "Hall" } ? "Online" : "Hall";
        return state.PlaceBid(lot, null, minimum, source) == null;
    }

    private void MoveToLot(Sale sale, int from)
    {
        var next = sale.Lots.FindIndex(from, lot => lot.Status == "available");
        sale.LotPhase = "OnSale";
        sale.QuietTicks = 0;
        if (next < 0)
        {
            sale.CurrentIndex = sale.Lots.Count;
            sale.Status = "ended";
            sockets.Broadcast(sale, _ => Frames.Sale(sale));
            PushHub(sale);
            return;
        }
        sale.CurrentIndex = next;
        sockets.Broadcast(sale, _ => Frames.Sale(sale));
        sockets.Broadcast(sale, user => Frames.Bidding(sale.Lots[next], "OnSale", user));
        PushHub(sale);
    }

    private void AddMessage(Sale sale, string subject, string body)
    {
        sale.Messages.Add(new ClerkMessage(state.NextId(), subject, body));
        sockets.Broadcast(sale, _ => Frames.Messages(sale));
    }

    /// <summary>What the sale-timeline hub tells the sale's branch group: status and current lot, the sale itself, and the lots still to come.</summary>
    private void PushHub(Sale sale)
    {
        var group = sale.Branch.Code;
        _hubOutbox.Add(("SaleStatusUpdate", group, new { code = sale.Code, branchCode = group, status = sale.Status, currentLot = sale.CurrentLot?.LotNumber }));
        _hubOutbox.Add(("SaleUpdate", group, new
        {
            code = sale.Code, name = sale.Name, branchCode = group, branchName = sale.Branch.Name, hallName = sale.Branch.Hall, hallCode = $"{group}-H1",
            saleDate = sale.Start, lotsAvailable = sale.Lots.Count(BackendState.IsOpen),
        }));
        _hubOutbox.Add(("LotSequenceUpdate", group, new
        {
            code = sale.Code, branchCode = group,
            sequence = sale.Lots.Skip(Math.Max(sale.CurrentIndex, 0)).Where(l => l.Status == "available").Select(l => l.LotNumber).ToList(),
        }));
    }
}

/// <summary>The bidding socket's frames, one JSON object each, as the ConnectToSale message classes read them; amounts in pence.</summary>
public static class Frames
{
    public static object Sale(Sale sale) => new
    {
        type = "Sale",
        currentLotId = sale.Status == "started" ? sale.CurrentLot?.LotId ?? 0 : 0,
        state = sale.Status == "started" ? "Open" : "Closed",
    };

    public static object Bidding(Lot lot, string phase, User? viewer)
    {
        var bid = lot.CurrentBid;
        return new
        {
            type = "Bidding",
            lotId = lot.LotId,
            lotStatus = phase != "Hammered" ? phase : lot.Status switch { "sold" or "provisional" => "Sold", "withdrawn" => "Withdrawn", _ => "NotSold" },
            isProvisional = bid != null && bid.AmountPence < lot.ReservePence,
            reserveStatus = bid == null || bid.AmountPence * 10 < lot.ReservePence * 8 ? "NotMet" : bid.AmountPence < lot.ReservePence ? "ApproachingReserve" : "Met",
            askingPrice = BackendState.MinimumBidPence(lot),
            currentBid = bid == null ? null : new { bidSource = bid.User != null && bid.User == viewer ? "You" : bid.Source, amount = bid.AmountPence },
            bidScale = new { lotMinBidIncrement = BackendState.IncrementPence(bid?.AmountPence ?? lot.StartPence) },
        };
    }

    public static object BidScale(long increment) => new { type = "BidScale", lotMinBidIncrement = increment };

    public static object Messages(Sale sale) => new { type = "Message", messageIds = sale.Messages.Select(m => m.Id).ToList() };

    public static object HeartBeat(long uuid) => new { type = "HeartBeat", uuid };
}
