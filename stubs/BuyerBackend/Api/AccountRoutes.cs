// Stand-in for the buyer backend's buyer API, after the sale: purchases, invoices and payment links, collections, deliveries and claims.
using System.Globalization;
using System.Text.RegularExpressions;
using BuyerBackend.State;

namespace BuyerBackend.Api;

public class AccountRoutes(BackendConfig config, BackendState state, Views views)
{
    private const string InvalidCasAccount = "InvalidCasAccountNumber";

    // The purchases and claims filter screens show one cell per facet item, so each value is its own item (Group = Value).
    private static readonly FacetDef<Purchase>[] PurchaseFacets =
    [
        new("VehicleType", "Vehicle type", "multiselectlist", p => p.Lot.VehicleType, p => p.Lot.VehicleType),
        new("Make", "Make", "multiselectlist", p => p.Lot.Make, p => p.Lot.Make),
        new("Location", "Location", "multiselectlist", p => p.Lot.Sale.Branch.Name, p => p.Lot.Sale.Branch.Name),
        new("SaleChannel", "Sale type", "multiselectlist", p => Views.ChannelName(p.Lot.Sale.Channel), p => Views.ChannelName(p.Lot.Sale.Channel)),
        new("InvoiceStatus", "Invoice", "radio", p => p.Invoice.Paid ? "Paid" : "Unpaid", p => p.Invoice.Paid ? "Paid" : "Unpaid"),
    ];

    private static readonly FacetDef<Invoice>[] InvoiceFacets =
    [
        new("Type", "Type", "multiselectlist", i => CultureInfo.InvariantCulture.TextInfo.ToTitleCase(i.Type)),
        new("Payment", "Payment", "radio", i => i.Paid ? "Paid" : "Unpaid"),
    ];

    private static readonly FacetDef<Claim>[] ClaimFacets =
    [
        new("Status", "Status", "multiselectlist", c => StatusName(c.CompletionStatus), c => StatusName(c.CompletionStatus)),
        new("Type", "Claim type", "multiselectlist", c => c.Type, c => c.Type),
        new("Location", "Location", "multiselectlist", c => c.Purchase.Lot.Sale.Branch.Name, c => c.Purchase.Lot.Sale.Branch.Name),
    ];

    /// <summary>A claim's completion status in words, as the Status filter shows it.</summary>
    private static string StatusName(string status) =>
        status switch { "notstarted" => "Not started", "inprogress" => "In progress", "contactrequired" => "Contact required", _ => "Completed" };

    public void Map(WebApplication app)
    {
        var buyer = app.MapGroup(BackendConfig.PathOf(config.BuyerBase)).RequireHost(BackendConfig.HostsOf(config.BuyerBase));

        buyer.MapGet("/purchases", (HttpContext c) => Locked(() => Purchases(c)));
        buyer.MapGet("/purchases/facets", () => Http.FacetList(PurchaseFacets));
        buyer.MapGet("/purchases/facetvalues", (HttpContext c) => Locked(() =>
        {
            var def = PurchaseFacets.FirstOrDefault(f => string.Equals(f.Key, c.Request.Query("currentFacet"), StringComparison.OrdinalIgnoreCase));
            return def == null ? Http.Error(400, "UnknownFacet") : Http.Json(Http.FacetValues(MyPurchases(c), def, PurchaseFacets, c.Request.Filters(), c.Request));
        }));

        buyer.MapGet("/invoices", (HttpContext c) => Locked(() => Invoices(c)));
        buyer.MapGet("/invoices/{invoiceId}", (HttpContext c, string invoiceId) => Locked(() =>
            FindInvoice(c, invoiceId) is { } invoice ? Http.Json(Breakdown(invoice)) : Http.Error(404, "NotFound")));
        buyer.MapGet("/invoices/{invoiceId}/paymentlink", (HttpContext c, string invoiceId) => Locked(() =>
        {
            var invoice = FindInvoice(c, invoiceId);
            if (invoice == null)
            {
                return Http.Error(404, "NotFound");
            }
            if (string.IsNullOrEmpty(invoice.User.CasNumber))
            {
                return Http.Error(500, InvalidCasAccount);
            }
            return invoice.Paid ? Http.Error(409, "InvoiceAlreadyPaid") : Results.Redirect($"{config.BuyerBase}/payments/{invoice.PaymentToken}");
        }));
        // Reached through the redirect above, which drops the Authorization header: the token in the path stands for the invoice.
        buyer.MapGet("/payments/{token}", (string token) => Locked(() =>
            state.Invoices.Any(i => i.PaymentToken == token && !i.Paid)
                ? Http.Json(new { rel = "payment", href = $"{config.WebBase}/pay/{token}" })
                : Http.Error(404, "NotFound")));
        buyer.MapGet("/appcommunications", () => Http.Json(new { invoiceGuide = InvoiceGuide }));

        buyer.MapGet("/collections", (HttpContext c) => Locked(() =>
        {
            var user = c.CurrentUser();
            if (string.IsNullOrEmpty(user.CasNumber))
            {
                return Http.Error(400, InvalidCasAccount);
            }
            return Http.Json(new { vehicles = state.Purchases.Where(p => p.User == user && p.Delivery == null).Select(CollectionVehicle) });
        }));
        buyer.MapGet("/collections/location", (HttpContext c) => Locked(() =>
            Branch(c.Request.Query("locationName")) is { } b ? Http.Json(new
            {
                locationName = b.Name, leadTimeMin = 2, leadTimeMax = 48, cancellationDeadlineInHours = b.CancellationDeadlineHours,
                address = new { companyName = "Auction Centre", addressLine1 = b.Street, addressLine2 = "", townCity = b.Town, countyState = "", postCode = b.Postcode, country = "United Kingdom", longitude = b.Longitude, latitude = b.Latitude },
                email = b.Email, phoneNumber = b.Phone, message = $"Collections at {b.Name} are from 08:00 to 17:00.",
            }) : Http.Error(404, "UnknownLocation")));
        buyer.MapGet("/collections/timeslots", (HttpContext c) => Locked(() => Timeslots(c)));
        buyer.MapPost("/collections/reservations", async (HttpContext c) => { return Reserve(c, await c.Body()); });
        buyer.MapDelete("/collections/reservations/{id:long}", (HttpContext c, long id) => Locked(() =>
            state.Reservations.RemoveAll(r => r.Id == id && r.User == c.CurrentUser()) > 0 ? Results.NoContent() : Http.Error(404, "NotFound")));
        buyer.MapPost("/collections/bookings", async (HttpContext c) => { return Book(c, await c.Body(), null); });
        buyer.MapPut("/collections/bookings/{reference}", async (HttpContext c, string reference) => Book(c, await c.Body(), reference));
        buyer.MapDelete("/collections/bookings/{reference}", (HttpContext c, string reference) => Locked(() =>
        {
            var booking = state.CollectionBookings.FirstOrDefault(b => b.Reference == reference && b.User == c.CurrentUser());
            if (booking == null)
            {
                return Http.Error(404, "NotFound");
            }
            if (!CanBeCancelled(booking))
            {
                return Http.Error(409, "CancellationDeadlinePassed");
            }
            booking.Vehicles.ForEach(p => p.Booking = null);
            state.CollectionBookings.Remove(booking);
            return Results.NoContent();
        }));

        buyer.MapGet("/deliveries", (HttpContext c) => Locked(() => Deliveries(c)));
        buyer.MapGet("/deliveries/quotes", (HttpContext c) => Locked(() => Quote(c)));
        buyer.MapGet("/deliveries/addresses", (HttpContext c) =>
        {
            var postcode = NormalisePostcode(c.Request.Query("postCode") ?? c.Request.Query("postcode"));
            return postcode == null ? Http.Error(400, "InvalidPostcode") : Http.Json(new { addresses = Directory(postcode) });
        });
        buyer.MapPost("/deliveries/addressbook", async (HttpContext c) =>
        {
            var body = await c.Body();
            var postcode = NormalisePostcode(body.Str("postCode") ?? body.Str("postcode"));
            var key = body.Str("addressKey") ?? body.Str("key");
            var address = postcode == null ? null : Directory(postcode).FirstOrDefault(a => a.Key == key);
            return Locked(() =>
            {
                if (address == null)
                {
                    return Http.Error(400, "InvalidAddress");
                }
                var user = c.CurrentUser();
                if (user.Addresses.All(a => a.Key != address.Key))
                {
                    user.Addresses.Add(address);
                }
                return Results.NoContent();
            });
        });
        buyer.MapPost("/deliveries/bookings", async (HttpContext c) => { return BookDelivery(c, await c.Body()); });

        buyer.MapGet("/claims", (HttpContext c) => Locked(() =>
        {
            var user = c.CurrentUser();
            if (string.IsNullOrEmpty(user.CasNumber))
            {
                return Http.Error(400, InvalidCasAccount);
            }
            var filters = c.Request.Filters();
            var claims = state.Claims.Where(cl => cl.Purchase.User == user && Http.Matches(cl, ClaimFacets, filters, c.Request)).OrderByDescending(cl => cl.CreatedOn).ToList();
            var (page, links, _) = c.Request.Page(claims);
            return Http.Json(new { totalResultCount = claims.Count, links, claims = page.Select(ClaimItem), degradedServices = Array.Empty<string>() });
        }));
        buyer.MapGet("/claims/facets", () => Http.FacetList(ClaimFacets));
        buyer.MapGet("/claims/facetvalues", (HttpContext c) => Locked(() =>
        {
            var def = ClaimFacets.FirstOrDefault(f => string.Equals(f.Key, c.Request.Query("currentFacet"), StringComparison.OrdinalIgnoreCase));
            var user = c.CurrentUser();
            return def == null ? Http.Error(400, "UnknownFacet") : Http.Json(Http.FacetValues(state.Claims.Where(cl => cl.Purchase.User == user), def, ClaimFacets, c.Request.Filters(), c.Request));
        }));
        buyer.MapGet("/claims/{claimId}/tasks", (HttpContext c, string claimId) => Locked(() =>
        {
            var claim = state.Claims.FirstOrDefault(cl => (cl.Key == claimId || cl.Number == claimId) && cl.Purchase.User == c.CurrentUser());
            return claim == null ? Http.Error(404, "NotFound") : Http.Json(new
            {
                claim = new { threadId = $"thread-{claim.Number}" },
                taskGroups = claim.Groups.Select(g => new { name = g.Name, completionStatus = g.CompletionStatus, tasks = g.Tasks.Select(CaseTask) }),
            });
        }));
    }

    private const string InvoiceGuide = "Vehicle invoices are due two working days after the sale; fees and deliveries within 14 days.";

    private IResult Locked(Func<IResult> action)
    {
        lock (state.Sync)
        {
            return action();
        }
    }

    private IEnumerable<Purchase> MyPurchases(HttpContext context)
    {
        var user = context.CurrentUser();
        var days = int.TryParse(context.Request.Query("numberOfDays"), out var d) ? d : 90;
        return state.Purchases.Where(p => p.User == user && p.Date >= DateTime.UtcNow.AddDays(-days));
    }

    private IResult Purchases(HttpContext context)
    {
        var filters = context.Request.Filters();
        var mine = MyPurchases(context).ToList();
        var matching = mine.Where(p => Http.Matches(p, PurchaseFacets, filters, context.Request));
        var sort = context.Request.Query("sort") ?? "DateDescending";
        var sorted = (sort == "DateAscending" ? matching.OrderBy(p => p.Date) : sort == "PriceDescending" ? matching.OrderByDescending(p => p.PricePence) : matching.OrderByDescending(p => p.Date)).ToList();
        var (page, links, _) = context.Request.Page(sorted);
        return Http.Json(new
        {
            totalResultCount = sorted.Count,
            facets = PurchaseFacets.Select(f => new
            {
                name = f.Key,
                values = mine.Where(p => Http.Matches(p, PurchaseFacets, filters, context.Request, f.Key)).GroupBy(f.Value).Select(g => new { count = g.Count(), description = g.Key }),
            }),
            results = page.Select(PurchaseItem),
            dateRangeOptions = new
            {
                options = new[] { 7, 30, 90, 365 }.Select(n => new { key = $"{n}", label = $"Last {n} days", type = "radio" }),
                selected = context.Request.Query("numberOfDays") ?? "90",
            },
            links,
            sortOptions = new { options = new[] { new { key = "DateDescending", label = "Newest first" }, new { key = "DateAscending", label = "Oldest first" }, new { key = "PriceDescending", label = "Price: high to low" } }, selected = sort },
            degradedServices = Array.Empty<string>(),
        });
    }

    private object PurchaseItem(Purchase p)
    {
        var lot = p.Lot;
        return new
        {
            bidAmount = (double)Http.Pounds(p.PricePence),
            maximumBidAmount = (double)Http.Pounds(p.MaxBidPence),
            bidDate = p.Date,
            brandName = "RenleMex",
            primaryVehicleDescription = lot.Description,
            secondaryDescription = $"{lot.Colour}, {lot.FuelType}",
            saleTitle = lot.Sale.Name,
            lotNumber = lot.LotNumber,
            vrm = lot.Vrm,
            inventoryId = lot.InventoryId,
            bidTimestamp = p.Date.ToString("O"),
            vehicleType = lot.VehicleType,
            vin = lot.Vin,
            note = p.User.Notes.GetValueOrDefault(lot.Vrm),
            saleCode = lot.Sale.Code,
            location = lot.Sale.Branch.Name,
            saleBrandName = "RenleMex",
            cultureCode = "en-GB",
            currencyCode = BackendState.Currency,
            saleDate = lot.Sale.Start,
            saleChannel = lot.Sale.Channel,
            saleType = lot.Sale.Name,
            sellingDescription = "Sold as seen",
            grade = lot.Grade,
            soldPrice = (double)Http.Pounds(p.PricePence),
            mileageWarranted = lot.MileageWarranted,
            mileageWarrantedDescription = lot.MileageWarranted ? "Warranted" : "Not warranted",
            mileage = lot.Mileage ?? 0,
            vatType = lot.VatType,
            masterImageUrl = $"{config.WebBase}/img/{lot.InventoryId}/0.svg",
            dateRegistered = lot.Registered.ToUniversalTime(),
            numberOfDoors = lot.Doors,
            bodyType = lot.BodyType,
            fuelType = lot.FuelType,
            gearboxType = lot.Transmission,
            bodyColour = lot.Colour,
            reports = views.Reports(lot),
            invoiceType = InvoiceStatus(p.Invoice),
            invoice = new
            {
                invoicePaid = p.Invoice.Paid, invoiceNumber = p.Invoice.Number, netAmount = Http.Pounds(p.Invoice.NetPence), vatAmount = Http.Pounds(p.Invoice.VatPence),
                unpaidAmount = Http.Pounds(p.Invoice.UnpaidPence), grossAmount = Http.Pounds(p.Invoice.GrossPence), currencyCode = BackendState.Currency,
                invoiceDate = p.Invoice.Date, generateOpenBankingPaymentLink = PaymentLink(p.Invoice),
            },
            delivery = new { isEligible = p.Booking == null, isRevoked = false, isOrderReferenceAdded = p.Delivery != null, orderReference = p.Delivery?.Reference },
            isCentralOffsiteLocation = false,
            saleResultItemIdentifier = p.Id,
        };
    }

    private static string InvoiceStatus(Invoice invoice) => invoice.Paid ? "invoicepaid" : "invoicenotpaid";

    private string? PaymentLink(Invoice invoice) => invoice.Paid ? null : $"{config.BuyerBase}/invoices/{invoice.Id}/paymentlink";

    private Invoice? FindInvoice(HttpContext context, string id) =>
        state.Invoices.FirstOrDefault(i => (i.Id == id || i.Number == id) && i.User == context.CurrentUser());

    private IResult Invoices(HttpContext context)
    {
        var user = context.CurrentUser();
        var filters = context.Request.Filters();
        var text = context.Request.Query("q") ?? context.Request.Query("freeText");
        var matching = state.Invoices.Where(i => i.User == user && Http.Matches(i, InvoiceFacets, filters, context.Request))
            .Where(i => string.IsNullOrEmpty(text) || i.Number.Contains(text, StringComparison.OrdinalIgnoreCase)
                        || i.Lines.Any(l => l.Name.Contains(text, StringComparison.OrdinalIgnoreCase) || l.Description.Contains(text, StringComparison.OrdinalIgnoreCase))
                        || i.Vrms.Any(v => BackendState.Compact(v).Contains(BackendState.Compact(text))));
        var sort = context.Request.Query("sort") ?? "InvoiceDateDescending";
        var sorted = (sort switch
        {
            "InvoiceDateAscending" => matching.OrderBy(i => i.Date),
            "InvoiceDueDateDescending" => matching.OrderByDescending(i => i.Due),
            "InvoiceDueDateAscending" => matching.OrderBy(i => i.Due),
            "InvoiceTotalAmountDescending" => matching.OrderByDescending(i => i.GrossPence),
            "InvoiceTotalAmountAscending" => matching.OrderBy(i => i.GrossPence),
            "InvoiceUnpaidAmountDescending" => matching.OrderByDescending(i => i.UnpaidPence),
            "InvoiceUnpaidAmountAscending" => matching.OrderBy(i => i.UnpaidPence),
            _ => matching.OrderByDescending(i => i.Date),
        }).ToList();
        var (page, links, pages) = context.Request.Page(sorted);
        return Http.Json(new
        {
            totalResultCount = sorted.Count,
            totalPages = pages,
            links,
            sortOptions = new
            {
                options = new[] { ("InvoiceDateDescending", "Newest first"), ("InvoiceDateAscending", "Oldest first"), ("InvoiceTotalAmountDescending", "Total: high to low"), ("InvoiceTotalAmountAscending", "Total: low to high") }
                    .Select(o => new { key = o.Item1, label = o.Item2 }),
                selected = sort,
            },
            totalUnpaid = (double)Http.Pounds(sorted.Sum(i => i.UnpaidPence)),
            documents = page.Select(i => new
            {
                id = i.Id, number = i.Number, status = InvoiceStatus(i), date = i.Date, createdOn = i.Date, payByDate = i.Due,
                feesDescription = i.Lines.Select(l => l.Name).ToArray(), unpaidAmount = (double)Http.Pounds(i.UnpaidPence), total = (double)Http.Pounds(i.GrossPence),
                invoiceBreakdownUrl = $"{config.BuyerBase}/invoices/{i.Id}", paymentLink = PaymentLink(i), vehicles = i.Vrms.Select(v => new { vrm = v }),
            }),
        });
    }

    private object Breakdown(Invoice invoice) => new
    {
        incomeType = invoice.Type,
        // The breakdown's status is the payment facet's word (the sundry details screen compares it with "Paid").
        paymentStatus = invoice.Paid ? "Paid" : "Unpaid",
        paymentDueDate = invoice.Due,
        vehicles = invoice.Vrms.Select(v => new { vrm = v }),
        invoiceNumber = invoice.Number,
        invoiceDate = invoice.Date,
        netAmount = Http.Pounds(invoice.NetPence),
        vatAmount = Http.Pounds(invoice.VatPence),
        grossAmount = Http.Pounds(invoice.GrossPence),
        unpaidAmount = Http.Pounds(invoice.UnpaidPence),
        lineItems = invoice.Lines.Select(l => new
        {
            name = l.Name, vrm = l.Vrm, primaryVehicleDescription = l.Description, lineItemType = l.Type, netAmount = Http.Pounds(l.NetPence),
            vatAmount = Http.Pounds(l.VatPence), grossAmount = Http.Pounds(l.NetPence + l.VatPence), vatPercent = (decimal)l.VatPercent,
        }),
        invoiceGuide = InvoiceGuide,
        generateOpenBankingPaymentLink = PaymentLink(invoice),
    };

    private Branch? Branch(string? name) =>
        state.Branches.FirstOrDefault(b => string.Equals(b.Name, name, StringComparison.OrdinalIgnoreCase) || string.Equals(b.Code, name, StringComparison.OrdinalIgnoreCase));

    private bool CanBeCancelled(CollectionBooking booking) => booking.Start - DateTime.UtcNow > TimeSpan.FromHours(booking.Branch.CancellationDeadlineHours);

    private object CollectionVehicle(Purchase p) => new
    {
        vrm = p.Lot.Vrm,
        inventoryId = p.Lot.InventoryId,
        vehicleType = p.Lot.VehicleType,
        model = p.Lot.Model,
        manufacturer = p.Lot.Make,
        derivative = p.Lot.Derivative,
        primaryDescription = p.Lot.Description,
        secondaryDescription = $"{p.Lot.Colour}, {p.Lot.FuelType}",
        locationName = p.Lot.Sale.Branch.Name,
        images = views.Images(p.Lot),
        purchasedDate = p.Date,
        collectionStatus = p.Booking == null ? "collectionnotbooked" : "collectionbooked",
        bookingInformation = p.Booking is not { } b ? null : new
        {
            bookingReference = b.Reference, collectionType = b.Type, startDateTime = b.Start, endDateTime = b.End,
            canBeCanceled = CanBeCancelled(b), cancellationDeadlineInHours = b.Branch.CancellationDeadlineHours,
        },
        collectionAgents = p.Booking?.Agents.Select(a => new { name = a.Name, email = a.Email, notes = a.Notes }),
    };

    /// <summary>Hourly slots from 08:00 to 17:00 each day of the range, with what is left after reservations and bookings.</summary>
    private IResult Timeslots(HttpContext context)
    {
        var branch = Branch(context.Request.Query("locationName"));
        if (branch == null)
        {
            return Http.Error(404, "UnknownLocation");
        }
        var now = DateTime.UtcNow;
        var vehicles = int.TryParse(context.Request.Query("numberOfVehicles"), out var n) ? n : 1;
        // The app sends its local time with no zone (yyyy-MM-ddTHH:mm:ss).
        const DateTimeStyles local = DateTimeStyles.AssumeLocal | DateTimeStyles.AdjustToUniversal;
        var from = DateTime.TryParse(context.Request.Query("startDate"), CultureInfo.InvariantCulture, local, out var s) ? s : now;
        var to = DateTime.TryParse(context.Request.Query("endDate"), CultureInfo.InvariantCulture, local, out var e) ? e : now.AddDays(7);
        var slots = new List<object>();
        for (var day = from.ToLocalTime().Date; day <= to.ToLocalTime().Date && slots.Count < 500; day = day.AddDays(1))
        {
            for (var hour = 8; hour < 17; hour++)
            {
                var start = day.AddHours(hour).ToUniversalTime();
                if (start < from || start > to || start < now.AddHours(2))
                {
                    continue;
                }
                var availability = branch.SlotCapacity - state.SlotUsage(branch, start, now);
                slots.Add(new { availability, isAvailable = availability >= vehicles, startDateTime = start, endDateTime = start.AddHours(1) });
            }
        }
        return Http.Json(slots);
    }

    private IResult Reserve(HttpContext context, System.Text.Json.Nodes.JsonNode? body)
    {
        lock (state.Sync)
        {
            var branch = Branch(body?["service"].Str("locationName") ?? body.Str("locationName"));
            var start = body.Date("startDateTime");
            var count = int.TryParse(context.Request.Query("numberOfRequiredSlots"), out var q) ? q : 1;
            if (branch == null || start == null || count < 1)
            {
                return Http.Error(400, "InvalidReservation");
            }
            var now = DateTime.UtcNow;
            if (branch.SlotCapacity - state.SlotUsage(branch, start.Value, now) < count)
            {
                return Http.Error(409, "TimeslotUnavailable");
            }
            var reservation = new Reservation
            {
                Id = state.NextId(), User = context.CurrentUser(), Branch = branch, Start = start.Value, End = body.Date("endDateTime") ?? start.Value.AddHours(1),
                Count = count, Expires = now.AddMinutes(state.Options.ReservationMinutes),
            };
            state.Reservations.Add(reservation);
            return Http.Json(new { id = reservation.Id, expirationDate = reservation.Expires });
        }
    }

    /// <summary>Books (reference null) or edits a collection; a new time needs a live reservation of this user.</summary>
    private IResult Book(HttpContext context, System.Text.Json.Nodes.JsonNode? body, string? reference)
    {
        lock (state.Sync)
        {
            var user = context.CurrentUser();
            var now = DateTime.UtcNow;
            var booking = reference == null ? null : state.CollectionBookings.FirstOrDefault(b => b.Reference == reference && b.User == user);
            if (reference != null && booking == null)
            {
                return Http.Error(404, "NotFound");
            }
            var reservationId = body.Long("reservationId");
            var reservation = state.Reservations.FirstOrDefault(r => r.Id == reservationId && r.User == user);
            if (reservationId != null && reservation == null || reservation != null && reservation.Expires <= now)
            {
                return Http.Error(409, "ReservationExpired");
            }
            if (booking == null && reservation == null)
            {
                return Http.Error(400, "ReservationRequired");
            }
            var vrms = (body?["vehicles"] as System.Text.Json.Nodes.JsonArray ?? []).Select(v => v.Str("vrm")).OfType<string>().Select(BackendState.Compact).ToHashSet();
            var vehicles = state.Purchases.Where(p => p.User == user && vrms.Contains(BackendState.Compact(p.Lot.Vrm))).ToList();
            var branch = reservation?.Branch ?? booking!.Branch;
            if (vehicles.Count == 0 || vehicles.Count != vrms.Count || vehicles.Any(p => p.Lot.Sale.Branch != branch || p.Delivery != null || (p.Booking != null && p.Booking != booking)))
            {
                return Http.Error(400, "InvalidVehicles");
            }
            if (reservation == null && booking!.Vehicles.Count < vehicles.Count && branch.SlotCapacity - state.SlotUsage(branch, booking.Start, now, exceptBooking: booking) < vehicles.Count)
            {
                return Http.Error(409, "TimeslotUnavailable");
            }
            if (booking == null)
            {
                booking = new CollectionBooking { Reference = $"COL-{state.NextId()}", User = user, Branch = branch };
                state.CollectionBookings.Add(booking);
            }
            booking.Type = (body.Str("collectionType") ?? "driver").ToLowerInvariant();
            if (reservation != null)
            {
                booking.Start = reservation.Start;
                booking.End = reservation.End;
                state.Reservations.Remove(reservation);
            }
            booking.Vehicles.ForEach(p => p.Booking = null);
            booking.Vehicles.Clear();
            booking.Vehicles.AddRange(vehicles);
            vehicles.ForEach(p => p.Booking = booking);
            booking.Agents = (body?["collectionAgents"] as System.Text.Json.Nodes.JsonArray ?? [])
                .Select(a => new CollectionAgent(a.Str("name") ?? "", a.Str("email") ?? "", a.Str("notes") ?? "")).ToList();
            var result = new { bookingReference = booking.Reference };
            return reference == null ? Http.Json(new[] { result }) : Http.Json(result);
        }
    }

    private static readonly (string Key, string Label, Func<DeliveryBooking, object> By)[] DeliverySorts =
    [
        ("requestedDate", "Requested date", d => d.Requested),
        ("vehicleDescription", "Vehicle", d => d.Purchase.Lot.Description),
    ];

    private IResult Deliveries(HttpContext context)
    {
        var user = context.CurrentUser();
        var filter = context.Request.Query("filter");
        var statuses = string.IsNullOrEmpty(filter) || filter.Equals("All", StringComparison.OrdinalIgnoreCase)
            ? null : filter.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToHashSet(StringComparer.OrdinalIgnoreCase);
        var text = context.Request.Query("q");
        var matching = state.Purchases.Where(p => p.User == user && p.Delivery != null).Select(p => p.Delivery!)
            .Where(d => statuses == null || statuses.Contains(d.Status))
            .Where(d => string.IsNullOrEmpty(text) || BackendState.Compact(d.Purchase.Lot.Vrm).Contains(BackendState.Compact(text)) || d.Purchase.Lot.Description.Contains(text, StringComparison.OrdinalIgnoreCase));
        var descending = string.Equals(context.Request.Query("sortDirection"), "desc", StringComparison.OrdinalIgnoreCase) || string.Equals(context.Request.Query("sortDirection"), "descending", StringComparison.OrdinalIgnoreCase);
        var sort = DeliverySorts.FirstOrDefault(o => string.Equals(o.Key, context.Request.Query("sort"), StringComparison.OrdinalIgnoreCase));
        sort = sort.Key == null ? DeliverySorts[0] : sort;
        var sorted = (descending ? matching.OrderByDescending(sort.By) : matching.OrderBy(sort.By)).ToList();
        var (page, links, pages) = context.Request.Page(sorted);
        var all = new[] { "awaitingpayment", "deliveryconfirmed" };
        return Http.Json(new
        {
            vehicles = page.Select(d => new
            {
                delivery = new
                {
                    reference = d.Reference, destinationPostcode = d.Address.Postcode, requestedDate = d.Requested, arrivalDate = d.Arrival, statusDate = d.Requested,
                    status = d.Status, netAmount = Http.Pounds(d.Invoice.NetPence), vatAmount = Http.Pounds(d.Invoice.VatPence),
                },
                invoice = new
                {
                    type = "delivery", isPaid = d.Invoice.Paid, number = d.Invoice.Number, issuedDate = d.Invoice.Date, canPay = !d.Invoice.Paid,
                    breakdownUrl = $"{config.BuyerBase}/invoices/{d.Invoice.Id}", unpaidAmount = Http.Pounds(d.Invoice.UnpaidPence), grossAmount = Http.Pounds(d.Invoice.GrossPence),
                    currencyCode = BackendState.Currency, generateOpenBankingPaymentLink = PaymentLink(d.Invoice), netAmount = Http.Pounds(d.Invoice.NetPence), vatAmount = Http.Pounds(d.Invoice.VatPence),
                },
                vrm = d.Purchase.Lot.Vrm, vehicleType = d.Purchase.Lot.VehicleType, vatType = "Margin", primaryDescription = d.Purchase.Lot.Description,
                secondaryDescription = $"{d.Purchase.Lot.Colour}, {d.Purchase.Lot.FuelType}", locationName = d.Purchase.Lot.Sale.Branch.Name, images = views.Images(d.Purchase.Lot),
            }),
            filterOptions = new { options = all.Select(s => new { key = s, label = s }), selected = statuses?.ToArray() ?? ["All"] },
            totalResultCount = sorted.Count,
            totalPages = pages,
            links,
            // The app reads the selected sort as its key when ascending and as "-" and the key when descending.
            sortOptions = new { options = DeliverySorts.Select(o => new { key = o.Key, label = o.Label }), selected = (descending ? "-" : "") + sort.Key },
            degradedServices = Array.Empty<string>(),
        });
    }

    private static string? NormalisePostcode(string? text)
    {
        var compact = (text ?? "").Replace(" ", "").ToUpperInvariant();
        return Regex.IsMatch(compact, "^[A-Z]{1,2}[0-9][A-Z0-9]?[0-9][A-Z]{2}$") ? $"{compact[..^3]} {compact[^3..]}" : null;
    }

    private static readonly string[] Streets = ["High Street", "Station Road", "Church Lane", "Mill Road", "Park Avenue", "Victoria Road"];

    /// <summary>The addresses of a postcode: five numbers on one street, the same every time.</summary>
    private static List<Address> Directory(string postcode)
    {
        var hash = postcode.Aggregate(17, (h, ch) => h * 31 + ch) & 0x7fffffff;
        var street = Streets[hash % Streets.Length];
        return Enumerable.Range(1, 5).Select(n => new Address($"{postcode}|{n}", $"{n} {street}, {postcode}", postcode, "")).ToList();
    }

    private static (double Lat, double Lon) Locate(string postcode)
    {
        var hash = postcode.Aggregate(7, (h, ch) => h * 131 + ch) & 0x7fffffff;
        return (50.5 + hash % 450 / 100.0, -3.5 + hash / 450 % 400 / 100.0);
    }

    /// <summary>A quote for delivering the chosen purchases (ids or VRMs) to an address of the book: £95 plus £1.20 a mile from the branch, per vehicle.</summary>
    private IResult Quote(HttpContext context)
    {
        var user = context.CurrentUser();
        var ids = (context.Request.Query("vehicleIdentifiers") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToHashSet(StringComparer.OrdinalIgnoreCase);
        var purchases = state.Purchases.Where(p => p.User == user && (ids.Contains(p.Id) || ids.Contains(p.Lot.Vrm) || ids.Contains(BackendState.Compact(p.Lot.Vrm)))).ToList();
        if (purchases.Count == 0 || purchases.Any(p => p.Booking != null || p.Delivery != null))
        {
            return Http.Error(400, "InvalidVehicles");
        }
        var address = user.Addresses.FirstOrDefault(a => a.Key == context.Request.Query("addressKey")) ?? user.Addresses.FirstOrDefault();
        if (address == null)
        {
            return Http.Error(400, "NoDeliveryAddress");
        }
        var (lat, lon) = Locate(address.Postcode);
        var branches = purchases.GroupBy(p => p.Lot.Sale.Branch).Select(g =>
        {
            var miles = Math.Sqrt(Math.Pow((g.Key.Latitude - lat) * 69, 2) + Math.Pow((g.Key.Longitude - lon) * 43, 2));
            return (Branch: g.Key, Purchases: g.ToList(), Pence: g.Count() * (9500 + (long)(miles * 120)));
        }).ToList();
        var quote = new DeliveryQuote
        {
            Id = $"Q{state.NextId()}", User = user, Purchases = purchases, AddressKey = address.Key,
            PricePence = branches.Sum(b => b.Pence), Expires = DateTime.UtcNow.AddMinutes(30),
        };
        state.Quotes.Add(quote);
        return Http.Json(new
        {
            quoteId = quote.Id,
            deliveryTermsAndConditionsURL = $"{config.WebBase}/legal/terms-conditions",
            branchesDetails = branches.Select(b => new
            {
                branchName = b.Branch.Name,
                deliveryTotal = $"{Http.Pounds(b.Pence)}",
                vehicles = b.Purchases.Select(p => new { primaryDescription = p.Lot.Description, vrm = p.Lot.Vrm, bidAmount = $"{Http.Pounds(p.PricePence)}" }),
            }),
            addresses = user.Addresses.Select(a => new { key = a.Key, value = a.Value, comment = a.Comment, postcode = a.Postcode }),
            selectedAddress = address.Key,
            total = Http.Pounds(quote.PricePence),
        });
    }

    private IResult BookDelivery(HttpContext context, System.Text.Json.Nodes.JsonNode? body)
    {
        lock (state.Sync)
        {
            var user = context.CurrentUser();
            var quote = state.Quotes.FirstOrDefault(q => q.Id == body.Str("quoteId") && q.User == user);
            if (quote == null || quote.Expires <= DateTime.UtcNow)
            {
                return Http.Error(400, "InvalidQuote");
            }
            var address = user.Addresses.FirstOrDefault(a => a.Key == (body.Str("addressKey") ?? quote.AddressKey));
            if (address == null)
            {
                return Http.Error(400, "InvalidAddress");
            }
            if (quote.Purchases.Any(p => p.Delivery != null || p.Booking != null))
            {
                return Http.Error(409, "AlreadyBooked");
            }
            var reference = $"DEL-{state.NextId()}";
            var share = quote.PricePence / quote.Purchases.Count;
            foreach (var purchase in quote.Purchases)
            {
                purchase.Delivery = new DeliveryBooking
                {
                    Reference = reference, Purchase = purchase, Address = address, Contact = body.Str("contactName") ?? "", Phone = body.Str("phoneNumber") ?? "",
                    Comment = body.Str("comment") ?? "", Requested = DateTime.UtcNow,
                    Invoice = state.NewInvoice(user, "delivery", DateTime.UtcNow, [purchase.Lot.Vrm], new InvoiceLine("Delivery", purchase.Lot.Vrm, purchase.Lot.Description, "delivery", share * 100 / 120, 20)),
                };
            }
            state.Quotes.Remove(quote);
            return Http.Json(new { status = "Success", result = reference });
        }
    }

    private object CaseTask(ClaimTask t) => new
    {
        subject = t.Subject, isClosed = t.IsClosed, descriptions = new { Primary = t.Primary, Secondary = t.Secondary }, createdOn = t.CreatedOn,
        contact = new { type = t.ContactType, action = t.ContactAction, label = t.ContactLabel },
    };

    private object ClaimItem(Claim c)
    {
        var lot = c.Purchase.Lot;
        return new
        {
            group = c.CompletionStatus == "completed" ? "Completed" : "Active",
            @case = new
            {
                key = c.Key, type = c.Type, number = c.Number, status = c.Stage, createdOn = c.CreatedOn, completionStatus = c.CompletionStatus,
                task = c.Current?.Tasks.FirstOrDefault(t => !t.IsClosed) is { } t ? CaseTask(t) : null,
            },
            sale = new { location = lot.Sale.Branch.Name, date = lot.Sale.Start },
            vehicle = new
            {
                vrm = lot.Vrm, nonWhiteSpaceVrm = BackendState.Compact(lot.Vrm),
                specification = new { make = lot.Make, model = lot.Model, bodyType = lot.BodyType, derivative = lot.Derivative },
                declaration = new { sellingDescription = "Sold as seen", grade = lot.Grade },
                odometer = new { reading = lot.Mileage, warranty = lot.MileageWarranted },
                reports = views.Reports(lot),
            },
        };
    }
}
