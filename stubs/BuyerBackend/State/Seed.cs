// Stand-in for the buyer backend: the data it starts with, generated the same way on every start.
namespace BuyerBackend.State;

public static class Seed
{
    private static readonly (string Make, string Model, string Body, string Type)[] Models =
    [
        ("Ford", "Focus", "Hatchback", "Car"), ("Ford", "Fiesta", "Hatchback", "Car"), ("Ford", "Transit Custom", "Panel Van", "Van"),
        ("Vauxhall", "Corsa", "Hatchback", "Car"), ("Vauxhall", "Astra", "Estate", "Car"), ("BMW", "3 Series", "Saloon", "Car"),
        ("BMW", "X1", "SUV", "Car"), ("Audi", "A3", "Hatchback", "Car"), ("Volkswagen", "Golf", "Hatchback", "Car"),
        ("Volkswagen", "Transporter", "Panel Van", "Van"), ("Toyota", "Yaris", "Hatchback", "Car"), ("Nissan", "Leaf", "Hatchback", "Car"),
        ("Kia", "Niro", "SUV", "Car"), ("Tesla", "Model 3", "Saloon", "Car"),
    ];
    // The motorbikes and motorhomes, one lot each, after the cars and vans.
    private static readonly (string Make, string Model, string Body, string Type)[] OtherModels =
    [
        ("Honda", "CB500F", "Naked", "Motorcycle"), ("Yamaha", "MT-07", "Naked", "Motorcycle"), ("Triumph", "Tiger 900", "Adventure", "Motorcycle"),
        ("Auto-Trail", "Tribute", "Coachbuilt", "Motorhome"), ("Swift", "Escape", "Coachbuilt", "Motorhome"), ("Honda", "NC750X", "Adventure", "Motorcycle"),
    ];
    private static readonly string[] Colours = ["Black", "White", "Silver", "Blue", "Red", "Grey"];
    private static readonly string[] Trims = ["SE", "Sport", "Titanium", "Design", "Premium", "Active"];
    private static readonly (string Name, decimal Price)[] HpiOptions =
        [("Metallic paint", 550m), ("Parking sensors", 300m), ("Heated seats", 250m), ("Panoramic roof", 900m), ("Satellite navigation", 700m)];
    private static readonly (string Name, string Category)[] Equipment =
    [
        ("Air conditioning", "Comfort"), ("Heated seats", "Comfort"), ("Bluetooth", "Entertainment"), ("Satellite navigation", "Entertainment"),
        ("Cruise control", "Driver assistance"), ("Parking sensors", "Driver assistance"), ("Rear camera", "Driver assistance"), ("Alloy wheels", "Exterior"),
    ];
    private static readonly string[] Advisories =
        ["Tyre worn close to the legal limit", "Brake pads wearing thin", "Slight play in the steering", "Oil leak, not excessive", "Brake pipes corroded"];
    /// <summary>The declarations a lot can make, by the names the vehicle details send them.</summary>
    public static readonly string[] Declarations = ["majorDamage", "ownedByPolice", "usedAsTaxi", "reregistered", "changeOfRegistration", "modifiedVehicle"];
    private static readonly string[] MechanicalReports = ["standard", "essentialchecks", "fullinspection", "categorymapping", "assuredreport", "pdfandchart"];
    private static readonly (string Key, string Label, int Checks)[] Categories =
        [("engine", "Engine", 12), ("gearbox", "Gearbox", 6), ("fluids", "Fluids", 5), ("warninglights", "Warning lights", 8), ("other", "Other", 10), ("wheel&tyres", "Wheels and tyres", 8)];

    public static void Fill(BackendState state, DateTime now)
    {
        var random = new Random(1234);
        var trader = new User
        {
            Id = "5b9e3c1a-7d2f-4e80-9a61-0c4f1b2d3e41", Email = "trader@buyer.example", Password = "Trade-Buyer-1",
            Name = "Alex Trader", Company = "Trader Motors Ltd", CasNumber = "CAS100234", Roles = ["tradeuser"],
            UserType = "trade", Privilege = "Bidder", CardColour = "Gold",
        };
        var publicUser = new User
        {
            Id = "8c2a6f40-1b3e-4d57-8e9f-2a7b6c5d4e32", Email = "public@buyer.example", Password = "Public-User-1",
            Name = "Sam Public", Company = "", CasNumber = "", Roles = ["publicuser"], UserType = "public", Privilege = "Viewer",
        };
        state.Users.AddRange([trader, publicUser]);

        var online = new Branch { Code = "OL", Name = "Online Sales", Hall = "Online Hall", Street = "1 Auction Way", Town = "Milton Keynes", Postcode = "MK9 1AA", Latitude = 52.04, Longitude = -0.76, Phone = "01908 000100" };
        var blackmoor = new Branch { Code = "BLK", Name = "Blackmoor", Hall = "Hall A", Street = "Blackmoor Industrial Estate", Town = "Leeds", Postcode = "LS11 5AB", Latitude = 53.78, Longitude = -1.55, Phone = "0113 000200" };
        var northfield = new Branch { Code = "NTH", Name = "Northfield", Hall = "Hall 2", Street = "Northfield Road", Town = "Birmingham", Postcode = "B31 2NN", Latitude = 52.41, Longitude = -1.97, Phone = "0121 000300" };
        state.Branches.AddRange([online, blackmoor, northfield]);

        var today = DateTime.Today;
        var liveStart = now.AddSeconds(state.Options.SaleStartDelaySeconds);
        var sales = new[]
        {
            NewSale("OL-L1", "LOL1001", "Online Live Sale", online, "liveonline", "LiveOnline", liveStart, liveStart.AddHours(2), true),
            NewSale("BLK-P1", "LOL1002", "Blackmoor Car Sale", blackmoor, "physicalauction", "Physical", liveStart, liveStart.AddHours(2), true),
            NewSale("NTH-T1", "", "Northfield BidNow", northfield, "tender", "Online", today.AddDays(-1).AddHours(9).ToUniversalTime(), today.AddDays(3).AddHours(17).ToUniversalTime(), false),
            NewSale("NTH-F1", "", "Northfield BuyNow", northfield, "fixedprice", "Online", today.AddDays(-2).AddHours(9).ToUniversalTime(), today.AddDays(7).AddHours(17).ToUniversalTime(), false),
            NewSale("NTH-P2", "LOL1003", "Northfield Commercial Sale", northfield, "physicalauction", "Physical", today.AddDays(1).AddHours(10).ToUniversalTime(), today.AddDays(1).AddHours(13).ToUniversalTime(), true),
            NewSale("BLK-P0", "", "Blackmoor Car Sale", blackmoor, "physicalauction", "Physical", today.AddDays(-10).AddHours(10).ToUniversalTime(), today.AddDays(-10).AddHours(13).ToUniversalTime(), false),
        };
        var lotCounts = new[] { 8, 8, 12, 6, 6, 8 };
        var lotId = 70000L;
        for (var s = 0; s < sales.Length; s++)
        {
            for (var i = 0; i < lotCounts[s]; i++)
            {
                sales[s].Lots.Add(NewLot(random, sales[s], ++lotId, i + 1));
            }
            state.Sales.Add(sales[s]);
        }
        // The motorbikes and motorhomes go after, into the tender, fixed-price and tomorrow's sales, from a generator of their own, so the lots above keep their values.
        var others = new Random(4321);
        for (var i = 0; i < OtherModels.Length; i++)
        {
            var sale = sales[2 + i % 3];
            sale.Lots.Add(NewLot(others, sale, ++lotId, sale.Lots.Count + 1, OtherModels[i]));
        }
        sales[3].Status = "started";
        sales[2].Status = "started";
        sales[5].Status = "ended";

        var live = sales[0];
        var physical = sales[1];
        var tender = sales[2];
        var past = sales[5];

        // The trader's own data: tracked vehicles, a note, a saved search, an address, proxy bids.
        trader.Tracked[live.Lots[2].Vrm] = now.AddDays(-1);
        trader.Tracked[physical.Lots[4].Vrm] = now.AddDays(-1);
        trader.Tracked[tender.Lots[1].Vrm] = now.AddDays(-2);
        trader.Notes[physical.Lots[4].Vrm] = "Check the tyres before bidding.";
        physical.Lots[6].Status = "withdrawn";
        trader.Tracked[physical.Lots[6].Vrm] = now.AddDays(-1);
        trader.SavedSearches.Add(new SavedSearch("ss-1", "Ford hatchbacks", "Make=Ford&BodyType=Hatchback", true));
        trader.Addresses.Add(new Address("LS1 4AB|1", "1 Trade Park, Leeds, LS1 4AB", "LS1 4AB", ""));
        state.ProxyBids.Add(new ProxyBid { User = trader, Lot = live.Lots[2], AmountPence = live.Lots[2].StartPence + 100000, Created = now.AddDays(-1), Expiry = live.End });
        var changed = sales[4].Lots[3];
        state.ProxyBids.Add(new ProxyBid { User = trader, Lot = changed, AmountPence = changed.StartPence + 50000, Created = now.AddDays(-2), Expiry = sales[4].End, Status = "suspended" });
        changed.Changes.Add(new FieldChange("Mileage", $"{changed.Mileage - 4000}", $"{changed.Mileage}"));
        tender.Lots[0].Bids.Add(new Bid(tender.Lots[0].StartPence, null, "Online", now.AddHours(-5)));

        // A past sale: five purchases (two paid), two provisional bids, a collection, a delivery and two claims.
        for (var i = 0; i < past.Lots.Count; i++)
        {
            var lot = past.Lots[i];
            var price = lot.ReservePence + 20000 * i;
            lot.Bids.Add(new Bid(price, i != 5 ? trader : null, "Hall", past.Start.AddMinutes(5 * i)));
            lot.Status = i < 6 ? "sold" : "notsold";
        }
        for (var i = 0; i < 5; i++)
        {
            var purchase = state.Sell(past.Lots[i], trader, past.Lots[i].CurrentBid!.AmountPence, past.Start.AddMinutes(5 * i));
            purchase.Invoice.Paid = i < 2;
        }
        state.ProvisionalBids.Add(new ProvisionalBid { User = trader, Lot = past.Lots[6], AmountPence = past.Lots[6].ReservePence - 30000, DecideAtTick = long.MaxValue });
        state.ProvisionalBids.Add(new ProvisionalBid { User = trader, Lot = past.Lots[7], AmountPence = past.Lots[7].ReservePence - 90000, DecideAtTick = long.MaxValue, Status = "unsuccessful" });
        past.Lots[6].Status = "provisional";

        var booking = new CollectionBooking
        {
            Reference = "COL-1001", User = trader, Branch = blackmoor, Type = "driver",
            Start = today.AddDays(2).AddHours(10).ToUniversalTime(), End = today.AddDays(2).AddHours(11).ToUniversalTime(),
            Agents = [new CollectionAgent("Jo Driver", "jo.driver@trader.co.uk", "")],
        };
        booking.Vehicles.Add(state.Purchases[0]);
        state.Purchases[0].Booking = booking;
        state.CollectionBookings.Add(booking);

        var deliveryPurchase = state.Purchases[1];
        deliveryPurchase.Delivery = new DeliveryBooking
        {
            Reference = "DEL-1001", Purchase = deliveryPurchase, Address = trader.Addresses[0], Contact = "Alex Trader", Phone = "07700 900123",
            Requested = now.AddDays(-1),
            Invoice = state.NewInvoice(trader, "delivery", now.AddDays(-1), [deliveryPurchase.Lot.Vrm], new InvoiceLine("Delivery", deliveryPurchase.Lot.Vrm, deliveryPurchase.Lot.Description, "delivery", 14500, 20)),
        };

        state.Claims.Add(NewClaim("CL-2001", "Mechanical", state.Purchases[0], now.AddDays(-6), stagesClosed: 1));
        state.Claims.Add(NewClaim("CL-2002", "Bodywork", state.Purchases[2], now.AddDays(-3), stagesClosed: 0));

        // Sundry charges on purchased vehicles: each line names its charge and carries the vehicle's registration and description.
        Invoice Sundry(DateTime date, Purchase purchase, string charge, long netPence) =>
            state.NewInvoice(trader, "sundry", date, [purchase.Lot.Vrm], new InvoiceLine(charge, purchase.Lot.Vrm, purchase.Lot.Description, "fee", netPence, 20));
        Sundry(now.AddDays(-5), state.Purchases[0], "Storage fee, 5 days", 5000).Paid = true;
        Sundry(now.AddDays(-4), state.Purchases[4], "Late payment fee", 2500);
        Sundry(now.AddDays(-1), state.Purchases[2], "Spare key", 8000);

        var latest = state.Options.LatestVersionCode;
        foreach (var platform in new[] { "android", "ios" })
        {
            state.LatestVersions[platform] = (latest, $"{latest / 10000}.{latest / 100 % 100}.{latest % 100}", "Faster search and live sale fixes.");
            state.MinimumVersions[platform] = state.Options.MinimumVersionCode;
        }
        state.ClerkTranslations["PRE_CANNED_LOT_SOLD"] = "Lot sold:";
        state.ClerkTranslations["PRE_CANNED_LOT_NOT_SOLD"] = "Lot not sold:";
        state.ClerkTranslations["PRE_CANNED_LOT_PROVISIONAL"] = "Lot sold provisionally:";
        state.ClerkTranslations["PRE_CANNED_SALE_STARTING"] = "The sale is starting.";
    }

    private static Sale NewSale(string code, string lolCode, string name, Branch branch, string channel, string source, DateTime start, DateTime end, bool clocked) =>
        new() { Code = code, LolCode = lolCode, Name = name, Branch = branch, Channel = channel, SourceSystem = source, Start = start, End = end, Clocked = clocked };

    private static Lot NewLot(Random random, Sale sale, long lotId, int number, (string, string, string, string)? vehicle = null)
    {
        var (make, model, body, type) = vehicle ?? Models[random.Next(Models.Length)];
        var bike = type == "Motorcycle";
        var electric = make == "Tesla" || model is "Leaf" or "Niro";
        var age = random.Next(1, 9);
        var registered = DateTime.Today.AddYears(-age).AddDays(-random.Next(300));
        var mileage = age * 9000 + random.Next(8000);
        var cap = Math.Max(1500, 26000 - age * 2600 + random.Next(-1500, 1500));
        var grade = $"{random.Next(1, 6)}";
        var letters = "ABCDEFGHJKLMNOPRSTUVWXYZ";
        string Letter() => letters[random.Next(letters.Length)].ToString();
        var vrm = $"{Letter()}{Letter()}{registered.Year % 100:D2} {Letter()}{Letter()}{Letter()}";
        var unknownPrice = lotId % 17 == 0;
        var unknownMileage = lotId % 19 == 0;
        // The lot's own values beyond the shared sequence above, from a generator of its own.
        var own = new Random((int)lotId);
        var serviceHistory = own.Next(5) switch { 0 => "No", 1 => "Part", _ => "Full" };
        var services = serviceHistory == "No" ? 0 : serviceHistory == "Part" ? 1 + age / 2 : 1 + age;
        var findings = Categories.Select(c => (c.Key, c.Label, c.Checks, Amber: 0, Red: 0)).ToList();
        for (var i = 0; i < 6 - int.Parse(grade); i++)
        {
            var c = own.Next(findings.Count);
            findings[c] = own.Next(4) == 0 ? findings[c] with { Red = findings[c].Red + 1 } : findings[c] with { Amber = findings[c].Amber + 1 };
        }
        // The engine size the derivative names is the lot's engine.
        var engineCc = electric ? 0 : bike ? 500 + random.Next(10) * 50 : 1000 + random.Next(10) * 200;
        var derivative = electric ? $"Electric {Trims[random.Next(Trims.Length)]} {(body == "Saloon" ? 4 : 5)}dr"
            : bike ? $"{engineCc}cc {Trims[random.Next(Trims.Length)]}" : $"{engineCc / 1000.0:0.0} {Trims[random.Next(Trims.Length)]} {(type == "Van" ? 4 : 5)}dr";
        var fuel = electric ? "Electric" : random.Next(3) == 0 && !bike ? "Diesel" : "Petrol";
        var transmission = random.Next(2) == 0 || bike ? "Manual" : "Automatic";
        var colour = Colours[random.Next(Colours.Length)];
        // A second engine size was drawn here once; the draw stays so that the lots after keep their registrations and prices.
        _ = electric ? 0 : random.Next(10);
        var startPence = (long)(cap * 0.6) / 50 * 5000;
        // A whole number of bid steps, as the app asks every bid to be.
        startPence -= startPence % BackendState.IncrementPence(startPence);
        var lot = new Lot
        {
            LotId = lotId,
            InventoryId = $"INV-{lotId}",
            Vrm = vrm,
            Vin = $"WVZZZ{lotId:D12}",
            VehicleType = type,
            Make = make,
            Model = model,
            Derivative = derivative,
            BodyType = body,
            FuelType = fuel,
            Transmission = transmission,
            Colour = colour,
            Doors = bike ? 0 : body == "Saloon" ? 4 : 5,
            EngineCc = engineCc,
            Mileage = unknownMileage ? null : mileage,
            MileageWarranted = random.Next(4) != 0,
            Grade = grade,
            CapClean = unknownPrice ? null : cap,
            Registered = registered,
            LotNumber = $"{number}",
            // Keys, emissions, battery and factory options follow from the lot id, so each lot has its own and every start the same.
            Keys = 1 + (int)(lotId % 3),
            Nox = electric ? "0" : $"{0.01m + lotId % 7 * 0.005m:0.000}",
            BatteryHealth = electric ? 82m + lotId % 17 + lotId % 10 / 10m : null,
            MotExpiry = age < 3 ? registered.AddYears(3) : DateTime.Today.AddDays(own.Next(14, 365)),
            ServiceHistory = serviceHistory,
            Services = services,
            LastService = services == 0 ? null : DateTime.Today.AddDays(-own.Next(30, 400)),
            LogBook = own.Next(6) != 0,
            VatType = type == "Van" ? "Commercial" : own.Next(4) == 0 ? "Qualifying" : "Margin",
            Equipment = Equipment.Where(_ => own.Next(2) == 0).ToList(),
            // No MOT test yet, no advisories.
            Advisories = age < 3 ? [] : Advisories.Where(_ => own.Next(4) == 0).ToList(),
            MechanicalReport = MechanicalReports[own.Next(MechanicalReports.Length)],
            Findings = findings,
            // Most lots declare nothing and have no total loss: a few declare one, a few have one or two losses, each after the first registration.
            Declarations = own.Next(8) == 0 ? [Declarations[own.Next(Declarations.Length)]] : [],
            TotalLosses = Enumerable.Range(0, own.Next(20) switch { 0 => 2, 1 or 2 => 1, _ => 0 })
                .Select(_ => (own.Next(2) == 0 ? "S" : "N", registered.AddDays(own.Next((int)(DateTime.Today - registered).TotalDays)))).OrderBy(loss => loss.Item2).ToList(),
            // Services every 6,000 to 15,000 miles, the last at the reading's thousand below.
            MileageToNextService = unknownMileage || services == 0 ? null : (6 + own.Next(4) * 3) * 1000 - mileage % 1000,
            HpiOptions = HpiOptions.Skip((int)(lotId % HpiOptions.Length)).Take(1 + (int)(lotId % 3)).ToList(),
            HpiRating = 2.5m + lotId % 6 * 0.5m,
            Sale = sale,
            StartPence = startPence,
            ReservePence = (long)(cap * 0.8) / 50 * 5000,
            BuyNowPence = sale.Channel == "fixedprice" || (sale.Channel == "tender" && number % 3 == 0) ? (long)cap * 100 : null,
            RivalCeilingPence = (long)(cap * (0.65 + random.NextDouble() * 0.35)) / 50 * 5000,
        };
        lot.SignificantFields["Mileage"] = lot.Mileage ?? 0;
        lot.SignificantFields["Grade"] = lot.Grade;
        lot.SignificantFields["Colour"] = lot.Colour;
        return lot;
    }

    private static Claim NewClaim(string number, string type, Purchase purchase, DateTime created, int stagesClosed)
    {
        var claim = new Claim { Key = $"{number}-K", Number = number, Type = type, Purchase = purchase, CreatedOn = created };
        // The four stages the claim details show; the claim has tasks in the stages it has reached.
        var stages = new[] { "Validation", "Investigation", "Resolution", "Completed" };
        for (var i = 0; i < stages.Length; i++)
        {
            var group = new ClaimTaskGroup { Name = stages[i] };
            if (i <= stagesClosed)
            {
                group.Tasks.Add(new ClaimTask($"{stages[i]} review", $"{type} claim {stages[i].ToLowerInvariant()}", "Handled by the claims team", i < stagesClosed, created.AddDays(i), "nocontactrequired", "", ""));
            }
            if (i == stagesClosed)
            {
                group.Tasks.Add(new ClaimTask("Photos needed", "Send photos of the damage", "By email to the claims team", false, created.AddDays(i), "email", "mailto:claims@auction-centre.example", "Email the claims team"));
            }
            claim.Groups.Add(group);
        }
        return claim;
    }
}
