// Stand-in for the buyer backend: the in-memory records it serves (users, sales, lots, bids, purchases and the rest).
namespace BuyerBackend.State;

public class User
{
    public string Id { get; init; } = "";
    public string Email { get; init; } = "";
    public string Password { get; init; } = "";
    public string Name { get; init; } = "";
    public string Company { get; init; } = "";
    public string CasNumber { get; init; } = "";
    public string[] Roles { get; init; } = [];
    public string UserType { get; init; } = "";
    public string Privilege { get; init; } = "";
    public string CardColour { get; init; } = "";
    public bool IsTrade => Roles.Contains("tradeuser");
    public bool TermsAccepted { get; set; }
    public bool DeletionRequested { get; set; }
    public Dictionary<string, DateTime> Tracked { get; } = new(StringComparer.OrdinalIgnoreCase);
    public Dictionary<string, string> Notes { get; } = new(StringComparer.OrdinalIgnoreCase);
    public List<SavedSearch> SavedSearches { get; } = [];
    public List<Address> Addresses { get; } = [];
}

public class Branch
{
    public string Code { get; init; } = "";
    public string Name { get; init; } = "";
    public string Hall { get; init; } = "";
    public string Street { get; init; } = "";
    public string Town { get; init; } = "";
    public string Postcode { get; init; } = "";
    public double Latitude { get; init; }
    public double Longitude { get; init; }
    public string Phone { get; init; } = "";
    public string Email => $"{Code.ToLowerInvariant()}@auction-centre.example";
    public int CancellationDeadlineHours { get; init; } = 24;
    public int SlotCapacity { get; init; } = 4;
}

public class Sale
{
    public string Code { get; init; } = "";
    public string LolCode { get; init; } = "";
    public string Name { get; init; } = "";
    public Branch Branch { get; init; } = null!;
    public string Channel { get; init; } = "";
    public string SourceSystem { get; init; } = "";
    public DateTime Start { get; set; }
    public DateTime End { get; set; }
    public string Status { get; set; } = "notstarted";
    public bool Clocked { get; init; }
    public List<Lot> Lots { get; } = [];
    public int CurrentIndex { get; set; } = -1;
    public Lot? CurrentLot => CurrentIndex >= 0 && CurrentIndex < Lots.Count ? Lots[CurrentIndex] : null;
    public List<ClerkMessage> Messages { get; } = [];
    /// <summary>The current lot's call: OnSale, GoingOnce, GoingTwice or Hammered.</summary>
    public string LotPhase { get; set; } = "OnSale";
    /// <summary>Clock steps since the last bid or phase change.</summary>
    public int QuietTicks { get; set; }
    public bool IsToday => Start.ToLocalTime().Date == DateTime.Today;
}

public class Lot
{
    public long LotId { get; init; }
    public string InventoryId { get; init; } = "";
    public string Vrm { get; init; } = "";
    public string Vin { get; init; } = "";
    public string VehicleType { get; init; } = "";
    public string Make { get; init; } = "";
    public string Model { get; init; } = "";
    public string Derivative { get; init; } = "";
    public string BodyType { get; init; } = "";
    public string FuelType { get; init; } = "";
    public string Transmission { get; init; } = "";
    public string Colour { get; init; } = "";
    public int Doors { get; init; }
    public int EngineCc { get; init; }
    public int? Mileage { get; init; }
    public bool MileageWarranted { get; init; }
    public string Grade { get; init; } = "";
    public int? CapClean { get; init; }
    public DateTime Registered { get; init; }
    public string LotNumber { get; init; } = "";
    public int Keys { get; init; }
    /// <summary>NOx emissions in g/km, as the vehicle details show them.</summary>
    public string Nox { get; init; } = "";
    /// <summary>The battery's state of health in per cent; null when not electric.</summary>
    public decimal? BatteryHealth { get; init; }
    /// <summary>The MOT's expiry: three years from registration while the vehicle is younger, else within the year.</summary>
    public DateTime MotExpiry { get; init; }
    /// <summary>Full, Part or No, as the search results read it.</summary>
    public string ServiceHistory { get; init; } = "";
    public int Services { get; init; }
    public DateTime? LastService { get; init; }
    public bool LogBook { get; init; }
    public string VatType { get; init; } = "";
    public List<(string Name, string Category)> Equipment { get; init; } = [];
    public List<string> Advisories { get; init; } = [];
    /// <summary>The mechanical report's type (standard, essentialchecks, categorymapping, ...).</summary>
    public string MechanicalReport { get; init; } = "";
    /// <summary>The mechanical report's findings by category: amber and red items of its checks.</summary>
    public List<(string Key, string Label, int Checks, int Amber, int Red)> Findings { get; init; } = [];
    /// <summary>The declarations made for the vehicle, by the names the details read them (majorDamage, usedAsTaxi, ...).</summary>
    public List<string> Declarations { get; init; } = [];
    /// <summary>Insurance total-loss records: the loss category (S or N) and the date of the loss.</summary>
    public List<(string Category, DateTime Date)> TotalLosses { get; init; } = [];
    /// <summary>Miles until the next service falls due; null with no service or no mileage reading.</summary>
    public int? MileageToNextService { get; init; }
    public List<(string Name, decimal Price)> HpiOptions { get; init; } = [];
    public decimal HpiOptionsPrice => HpiOptions.Sum(option => option.Price);
    public decimal HpiRating { get; init; }
    public Sale Sale { get; init; } = null!;
    public long ReservePence { get; init; }
    public long StartPence { get; init; }
    public long? BuyNowPence { get; init; }
    /// <summary>The most the simulated hall and online rivals will bid.</summary>
    public long RivalCeilingPence { get; init; }
    /// <summary>available, withdrawn, sold, provisional or notsold.</summary>
    public string Status { get; set; } = "available";
    public List<Bid> Bids { get; } = [];
    public Bid? CurrentBid => Bids.Count > 0 ? Bids[^1] : null;
    public User? Buyer { get; set; }
    public Dictionary<string, object> SignificantFields { get; } = [];
    public List<FieldChange> Changes { get; } = [];
    public string Description => $"{Make} {Model} {Derivative}";
    public int AgeYears => (int)((DateTime.Today - Registered).TotalDays / 365.25);
}

public record Bid(long AmountPence, User? User, string Source, DateTime At);

public record FieldChange(string Field, string OldValue, string NewValue);

public class ProxyBid
{
    public User User { get; init; } = null!;
    public Lot Lot { get; init; } = null!;
    public long AmountPence { get; set; }
    public string Currency { get; set; } = "GBP";
    public DateTime Created { get; set; }
    public DateTime Expiry { get; set; }
    /// <summary>active or suspended (the vehicle's significant fields changed since the bid).</summary>
    public string Status { get; set; } = "active";
}

public class ProvisionalBid
{
    public User User { get; init; } = null!;
    public Lot Lot { get; init; } = null!;
    public long AmountPence { get; init; }
    /// <summary>active, unsuccessful or accepted.</summary>
    public string Status { get; set; } = "active";
    public long DecideAtTick { get; init; }
}

public class Purchase
{
    public string Id { get; init; } = "";
    public User User { get; init; } = null!;
    public Lot Lot { get; init; } = null!;
    public long PricePence { get; init; }
    public long MaxBidPence { get; init; }
    public DateTime Date { get; init; }
    public Invoice Invoice { get; init; } = null!;
    public CollectionBooking? Booking { get; set; }
    public DeliveryBooking? Delivery { get; set; }
}

public class Invoice
{
    public string Id { get; init; } = "";
    public string Number { get; init; } = "";
    public User User { get; init; } = null!;
    /// <summary>vehicle, delivery or sundry.</summary>
    public string Type { get; init; } = "";
    public List<InvoiceLine> Lines { get; } = [];
    public DateTime Date { get; init; }
    public DateTime Due { get; init; }
    public bool Paid { get; set; }
    public string PaymentToken { get; init; } = Guid.NewGuid().ToString("N");
    public List<string> Vrms { get; } = [];
    public long NetPence => Lines.Sum(line => line.NetPence);
    public long VatPence => Lines.Sum(line => line.VatPence);
    public long GrossPence => NetPence + VatPence;
    public long UnpaidPence => Paid ? 0 : GrossPence;
}

public record InvoiceLine(string Name, string Vrm, string Description, string Type, long NetPence, int VatPercent)
{
    public long VatPence => NetPence * VatPercent / 100;
}

public class Reservation
{
    public long Id { get; init; }
    public User User { get; init; } = null!;
    public Branch Branch { get; init; } = null!;
    public DateTime Start { get; init; }
    public DateTime End { get; init; }
    public int Count { get; init; }
    public DateTime Expires { get; init; }
}

public class CollectionBooking
{
    public string Reference { get; init; } = "";
    public User User { get; init; } = null!;
    public Branch Branch { get; init; } = null!;
    public string Type { get; set; } = "";
    public DateTime Start { get; set; }
    public DateTime End { get; set; }
    public List<Purchase> Vehicles { get; } = [];
    public List<CollectionAgent> Agents { get; set; } = [];
}

public record CollectionAgent(string Name, string Email, string Notes);

public record Address(string Key, string Value, string Postcode, string Comment);

public class DeliveryQuote
{
    public string Id { get; init; } = "";
    public User User { get; init; } = null!;
    public List<Purchase> Purchases { get; init; } = [];
    public string AddressKey { get; init; } = "";
    public long PricePence { get; init; }
    public DateTime Expires { get; init; }
}

public class DeliveryBooking
{
    public string Reference { get; init; } = "";
    public Purchase Purchase { get; init; } = null!;
    public Address Address { get; init; } = null!;
    public string Contact { get; init; } = "";
    public string Phone { get; init; } = "";
    public string Comment { get; init; } = "";
    public DateTime Requested { get; init; }
    public Invoice Invoice { get; init; } = null!;
    public string Status => Invoice.Paid ? "deliveryconfirmed" : "awaitingpayment";
    public DateTime Arrival => Requested.Date.AddDays(3);
}

public class Claim
{
    public string Key { get; init; } = "";
    public string Number { get; init; } = "";
    public string Type { get; init; } = "";
    public Purchase Purchase { get; init; } = null!;
    public DateTime CreatedOn { get; init; }
    public List<ClaimTaskGroup> Groups { get; } = [];
    /// <summary>The group the claim is in: the first one not completed.</summary>
    public ClaimTaskGroup? Current => Groups.FirstOrDefault(group => group.CompletionStatus != "completed");
    /// <summary>The stage's name, which the claims list shows as the claim's status.</summary>
    public string Stage => Current?.Name ?? "Completed";
    public string CompletionStatus => Current?.CompletionStatus ?? "completed";
}

public class ClaimTaskGroup
{
    public string Name { get; init; } = "";
    public List<ClaimTask> Tasks { get; } = [];
    /// <summary>A stage not reached yet has no tasks.</summary>
    public string CompletionStatus =>
        Tasks.Count == 0 ? "notstarted"
        : Tasks.All(task => task.IsClosed) ? "completed"
        : Tasks.Any(task => !task.IsClosed && task.ContactType != "nocontactrequired") ? "contactrequired"
        : Tasks.Any(task => task.IsClosed) ? "inprogress" : "notstarted";
}

public record ClaimTask(string Subject, string Primary, string Secondary, bool IsClosed, DateTime CreatedOn, string ContactType, string ContactAction, string ContactLabel);

public record SavedSearch(string Id, string Name, string Query, bool StockAlerts);

public record ClerkMessage(long Id, string Subject, string Body);

public record DeviceRegistration(string Id, User User, string Token, string Platform, List<int> Preferences);
