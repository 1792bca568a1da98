// Stand-in for the buyer backend: the store behind every route, and the bidding rules shared by the buyer API and the sale clock.
namespace BuyerBackend.State;

public class BackendState
{
    public const string Currency = "GBP";
    public const long BuyerFeePence = 30000;

    public BackendState(BackendOptions options)
    {
        Options = options;
    }

    /// <summary>Every read and change of the store holds this lock.</summary>
    public object Sync { get; } = new();
    public BackendOptions Options { get; }
    public List<User> Users { get; } = [];
    public List<Branch> Branches { get; } = [];
    public List<Sale> Sales { get; } = [];
    public List<ProxyBid> ProxyBids { get; } = [];
    public List<ProvisionalBid> ProvisionalBids { get; } = [];
    public List<Purchase> Purchases { get; } = [];
    public List<Invoice> Invoices { get; } = [];
    public List<Reservation> Reservations { get; } = [];
    public List<CollectionBooking> CollectionBookings { get; } = [];
    public List<DeliveryQuote> Quotes { get; } = [];
    public List<Claim> Claims { get; } = [];
    public List<DeviceRegistration> Registrations { get; } = [];
    public Dictionary<string, (int Code, string Name, string Notes)> LatestVersions { get; } = new(StringComparer.OrdinalIgnoreCase);
    public Dictionary<string, int> MinimumVersions { get; } = new(StringComparer.OrdinalIgnoreCase);
    public Dictionary<string, string> ClerkTranslations { get; } = [];
    /// <summary>Steps of the sale clock so far; provisional bids are decided by it.</summary>
    public long Tick { get; set; }

    private long _nextId = 5000;

    public long NextId() => ++_nextId;

    public IEnumerable<Lot> Lots => Sales.SelectMany(sale => sale.Lots);

    public Lot? LotByInventoryId(string inventoryId) => Lots.FirstOrDefault(lot => lot.InventoryId == inventoryId);

    public Lot? LotById(long lotId) => Lots.FirstOrDefault(lot => lot.LotId == lotId);

    /// <summary>The VRM's lot in a sale that has not ended, else its latest lot.</summary>
    public Lot? LotByVrm(string vrm)
    {
        var key = Compact(vrm);
        var lots = Lots.Where(lot => Compact(lot.Vrm) == key).OrderByDescending(lot => lot.Sale.Start).ToList();
        return lots.FirstOrDefault(lot => lot.Sale.Status != "ended") ?? lots.FirstOrDefault();
    }

    public Sale? SaleByCode(string code) =>
        Sales.FirstOrDefault(sale => string.Equals(sale.Code, code, StringComparison.OrdinalIgnoreCase) ||
                                     string.Equals(sale.LolCode, code, StringComparison.OrdinalIgnoreCase));

    public static string Compact(string vrm) => vrm.Replace(" ", "").ToUpperInvariant();

    /// <summary>A lot can still be bid on or bought: its sale has not ended and it is neither sold nor withdrawn.</summary>
    public static bool IsOpen(Lot lot) => lot.Status == "available" && lot.Sale.Status != "ended";

    /// <summary>The bid step: £50 below £1,000, £100 below £5,000, then £250.</summary>
    public static long IncrementPence(long amountPence) => amountPence < 100000 ? 5000 : amountPence < 500000 ? 10000 : 25000;

    public static long MinimumBidPence(Lot lot) =>
        lot.CurrentBid is { } bid ? bid.AmountPence + IncrementPence(bid.AmountPence) : lot.StartPence;

    /// <summary>Applies a bid; returns null when taken, else the reason it was refused.</summary>
    public string? PlaceBid(Lot lot, User? user, long amountPence, string source)
    {
        if (!IsOpen(lot) || lot.Sale.Channel == "fixedprice" || (lot.Sale.Clocked && lot.Sale.CurrentLot != lot))
        {
            return "LotNotAvailable";
        }
        if (amountPence < MinimumBidPence(lot))
        {
            return "BidTooLow";
        }
        if (lot.BuyNowPence is { } buyNow && amountPence >= buyNow)
        {
            return "BidAboveBuyNowPrice";
        }
        lot.Bids.Add(new Bid(amountPence, user, source, DateTime.UtcNow));
        return null;
    }

    public Purchase? BuyNow(Lot lot, User user)
    {
        if (!IsOpen(lot) || lot.BuyNowPence is not { } price)
        {
            return null;
        }
        lot.Bids.Add(new Bid(price, user, "Online", DateTime.UtcNow));
        return Sell(lot, user, price);
    }

    public Purchase Sell(Lot lot, User user, long pricePence, DateTime? at = null)
    {
        var date = at ?? DateTime.UtcNow;
        lot.Status = "sold";
        lot.Buyer = user;
        var invoice = NewInvoice(user, "vehicle", date, [lot.Vrm],
            new InvoiceLine("Vehicle", lot.Vrm, lot.Description, "vehicle", pricePence, 0),
            new InvoiceLine("Buyer fee", lot.Vrm, lot.Description, "fee", BuyerFeePence, 20));
        var purchase = new Purchase
        {
            Id = $"SRI{NextId()}",
            User = user,
            Lot = lot,
            PricePence = pricePence,
            MaxBidPence = ProxyBids.FirstOrDefault(proxy => proxy.User == user && proxy.Lot == lot)?.AmountPence ?? pricePence,
            Date = date,
            Invoice = invoice,
        };
        Purchases.Add(purchase);
        ProxyBids.RemoveAll(proxy => proxy.Lot == lot);
        return purchase;
    }

    /// <summary>Ends a lot: sold at or above reserve, provisional below it, not sold with no bid.</summary>
    public void Hammer(Lot lot)
    {
        var bid = lot.CurrentBid;
        if (bid == null)
        {
            lot.Status = "notsold";
        }
        else if (bid.AmountPence >= lot.ReservePence)
        {
            lot.Status = "sold";
            if (bid.User != null)
            {
                Sell(lot, bid.User, bid.AmountPence);
            }
        }
        else
        {
            lot.Status = "provisional";
            if (bid.User != null)
            {
                ProvisionalBids.Add(new ProvisionalBid { User = bid.User, Lot = lot, AmountPence = bid.AmountPence, DecideAtTick = Tick + 20 });
            }
        }
        ProxyBids.RemoveAll(proxy => proxy.Lot == lot && lot.Status != "available");
    }

    /// <summary>The vendor's answer to provisional bids that are due: accepted within 10% of the reserve.</summary>
    public void DecideProvisionalBids()
    {
        foreach (var provisional in ProvisionalBids.Where(p => p.Status == "active" && p.DecideAtTick <= Tick).ToList())
        {
            if (provisional.AmountPence * 10 >= provisional.Lot.ReservePence * 9)
            {
                provisional.Status = "accepted";
                Sell(provisional.Lot, provisional.User, provisional.AmountPence);
            }
            else
            {
                provisional.Status = "unsuccessful";
                provisional.Lot.Status = "notsold";
            }
        }
    }

    public Invoice NewInvoice(User user, string type, DateTime date, IEnumerable<string> vrms, params InvoiceLine[] lines)
    {
        var id = NextId();
        var invoice = new Invoice
        {
            Id = $"INV{id}",
            Number = $"{(type == "sundry" ? "S" : type == "delivery" ? "D" : "V")}{id:D7}",
            User = user,
            Type = type,
            Date = date,
            Due = date.AddDays(type == "vehicle" ? 2 : 14),
        };
        invoice.Lines.AddRange(lines);
        invoice.Vrms.AddRange(vrms);
        Invoices.Add(invoice);
        return invoice;
    }

    /// <summary>Reserved and booked vehicles of a branch's slot; expired reservations no longer count.</summary>
    public int SlotUsage(Branch branch, DateTime start, DateTime now, long? exceptReservation = null, CollectionBooking? exceptBooking = null) =>
        Reservations.Where(r => r.Branch == branch && r.Start == start && r.Expires > now && r.Id != exceptReservation).Sum(r => r.Count) +
        CollectionBookings.Where(b => b.Branch == branch && b.Start == start && b != exceptBooking).Sum(b => b.Vehicles.Count);
}
