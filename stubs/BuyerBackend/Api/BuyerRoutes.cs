// Stand-in for the buyer backend's buyer API: discovery, summary, search, saved searches, vehicles, bidding, tracking, notes and account.
using BuyerBackend.State;

namespace BuyerBackend.Api;

public class BuyerRoutes(BackendConfig config, BackendState state, Views views)
{
    /// <summary>The discovery document: one link per rel the app's request classes resolve, relative to the buyer base.</summary>
    public static readonly (string Rel, string Path)[] Links =
    [
        ("getsummarydata", "/summary"), ("getcustomeraccount", "/account"),
        ("getsearchfacets", "/search/facets"), ("getsearchfacetvalues", "/search/facetvalues"),
        ("getsearchrangefacetvalues", "/search/rangefacetvalues"), ("getsearchsummary", "/search/summary"),
        ("searchvehicles", "/search/vehicles"), ("getsavedsearches", "/savedsearches"), ("createsavedsearch", "/savedsearches"),
        ("deletesavedsearches", "/savedsearches"), ("gettrackedinventory", "/tracked"), ("trackvehicle", "/tracked/{vrm}"),
        ("untrackvehicle", "/tracked/{vrm}"), ("getupnextinventory", "/upnext"), ("getrecommendations", "/recommendations"),
        ("getinventoryinterest", "/inventoryinterest"), ("vehiclenote", "/notes/{vrm}"),
        ("getinventorydetailsbyvrm", "/inventory/vrm/{vrm}"), ("getliveinventorydetailsbyvrm", "/liveinventory/{vrm}"),
        ("getproxybids", "/proxybids"), ("placeproxybid", "/proxybids/{vrm}"), ("deleteproxybid", "/proxybids/{vrm}"),
        ("getbiddingfacetlist", "/bids/facets"), ("getbiddingfacet", "/bids/facetvalues"), ("getprovisionalbids", "/provisionalbids"),
        ("getauctioncentre", "/auctioncentre"), ("getsalecatalogues", "/salecatalogues"),
        ("gettermsandconditions", "/termsandconditions"), ("accepttermsandconditions", "/termsandconditions/accept"),
        ("getappversions", "/appversions"), ("getclerkmessagetranslations", "/clerkmessagetranslations"),
        ("getsaleresults", "/purchases"), ("getsaleresultsfacets", "/purchases/facets"), ("getsaleresultsfacetvalues", "/purchases/facetvalues"),
        ("searchinvoices", "/invoices"), ("getinvoicebreakdown", "/invoices/{invoiceId}"), ("getappcommunications", "/appcommunications"),
        ("bookinglist", "/collections"), ("getlocationinfo", "/collections/location"), ("gettimeslots", "/collections/timeslots"),
        ("reservetimeslot", "/collections/reservations"), ("bookcollection", "/collections/bookings"),
        ("deliverylist", "/deliveries"), ("getmultiplequotesbyaddress", "/deliveries/quotes"),
        ("getaddressesbypostcode", "/deliveries/addresses"), ("addaddress", "/deliveries/addressbook"), ("bookdelivery", "/deliveries/bookings"),
        ("getclaims", "/claims"), ("getclaimsavailablefacets", "/claims/facets"), ("getclaimsfacets", "/claims/facetvalues"),
        ("getclaimtasks", "/claims/{claimId}/tasks"),
    ];

    public static readonly FacetDef<Lot>[] SearchFacets =
    [
        // The search groups vehicle types under the names the home screen's type picker sends.
        new("VehicleType", "Vehicle type", "multiselectlist", lot => lot.VehicleType switch
        {
            "Van" => "LCV", "Motorcycle" => "Motorbikes", "Motorhome" => "Caravans & Motorhomes", _ => lot.VehicleType + "s",
        }),
        new("Make", "Make", "multiselectlist", lot => lot.Make),
        new("Model", "Model", "groupedmultiselectlist", lot => lot.Model, lot => lot.Make),
        new("Derivative", "Derivative", "multiselectlist", lot => lot.Derivative),
        new("BodyType", "Body type", "multiselectlist", lot => lot.BodyType),
        new("FuelType", "Fuel type", "multiselectlist", lot => lot.FuelType),
        new("Transmission", "Transmission", "multiselectlist", lot => lot.Transmission),
        new("Colour", "Colour", "multiselectlist", lot => lot.Colour),
        new("Grade", "Grade", "multiselectlist", lot => lot.Grade),
        new("SaleChannel", "Sale type", "multiselectlist", lot => Views.ChannelName(lot.Sale.Channel)),
        new("SaleLocation", "Location", "multiselectlist", lot => lot.Sale.Branch.Name),
        new("MileageWarranted", "Warranted mileage", "checkbox", lot => lot.MileageWarranted ? "true" : "false"),
        new("HasBatteryHealthReport", "Battery health report", "checkbox", HasBatteryReport, HasBatteryReport),
        new("Mileage", "Mileage", "range", lot => null, Number: lot => lot.Mileage, Steps: [0, 10000, 20000, 40000, 60000, 80000, 100000], Unit: "mi", UnknownToggle: "missingMileage"),
        new("CapCleanPrice", "CAP clean price", "range", lot => null, Number: lot => lot.CapClean, Steps: [0, 2000, 5000, 10000, 15000, 20000, 30000], UnknownToggle: "awaitingAppraisal"),
        new("DateRegistered", "Vehicle age", "range", lot => null, Number: lot => lot.AgeYears, Steps: [0, 1, 2, 3, 5, 8, 10], Unit: "year"),
    ];

    private static string HasBatteryReport(Lot lot) => lot.FuelType == "Electric" ? "true" : "false";

    private static readonly (string Key, string Label, Func<IEnumerable<Lot>, IEnumerable<Lot>> Sort)[] SortOptions =
    [
        ("SaleDate", "Sale date", lots => lots.OrderBy(l => l.Sale.Start).ThenBy(l => l.LotId)),
        ("PriceLowToHigh", "Price: low to high", lots => lots.OrderBy(l => l.CapClean ?? int.MaxValue)),
        ("PriceHighToLow", "Price: high to low", lots => lots.OrderByDescending(l => l.CapClean ?? 0)),
        ("MileageLowToHigh", "Mileage: low to high", lots => lots.OrderBy(l => l.Mileage ?? int.MaxValue)),
        ("AgeNewestFirst", "Age: newest first", lots => lots.OrderByDescending(l => l.Registered)),
    ];

    public void Map(WebApplication app)
    {
        var buyer = app.MapGroup(BackendConfig.PathOf(config.BuyerBase)).RequireHost(BackendConfig.HostsOf(config.BuyerBase));
        buyer.MapGet("/discovery", () => Http.Json(Links.Select(link => new { rel = link.Rel, href = config.BuyerBase + link.Path })));

        buyer.MapGet("/summary", (HttpContext c) => Locked(() => Summary(c.CurrentUser(), int.TryParse(c.Request.Query("numberOfDays"), out var d) ? d : 365)));
        buyer.MapGet("/account/status", (HttpContext c) => Locked(() => Http.Json(new { deletionRequested = c.CurrentUser().DeletionRequested })));
        buyer.MapDelete("/account", (HttpContext c) => Locked(() =>
        {
            c.CurrentUser().DeletionRequested = true;
            return Results.NoContent();
        }));

        buyer.MapGet("/search/facets", () => Http.Json(new
        {
            auctionSearch = SearchFacets.Where(f => f.Key is "SaleChannel" or "SaleLocation").Select(Http.Facet),
            vehicleSearch = SearchFacets.Where(f => f.Key is not ("SaleChannel" or "SaleLocation" or "MileageWarranted" or "HasBatteryHealthReport")).Select(Http.Facet),
            extraFilters = SearchFacets.Where(f => f.Key == "HasBatteryHealthReport").Select(Http.Facet),
        }));
        buyer.MapGet("/search/facetvalues", (HttpContext c) => Locked(() => SearchFacet(c, range: false)));
        buyer.MapGet("/search/rangefacetvalues", (HttpContext c) => Locked(() => SearchFacet(c, range: true)));
        buyer.MapGet("/search/summary", (HttpContext c) => Locked(() =>
        {
            var lots = Search(c);
            return Http.Json(new { count = lots.Count, extraFilters = new Dictionary<string, bool> { ["MileageWarranted"] = lots.Any(l => l.MileageWarranted) } });
        }));
        buyer.MapGet("/search/vehicles", (HttpContext c) => Locked(() =>
        {
            var user = c.CurrentUser();
            var sort = SortOptions.FirstOrDefault(o => string.Equals(o.Key, c.Request.Query("sort"), StringComparison.OrdinalIgnoreCase));
            sort = sort.Key == null ? SortOptions[0] : sort;
            var (items, links, _) = c.Request.Page(sort.Sort(Search(c)).ToList());
            return Http.Json(new
            {
                totalResults = Search(c).Count,
                links,
                items = items.Select(lot => views.SearchItem(lot, user)),
                sortOptions = new { options = SortOptions.Select(o => new { key = o.Key, label = o.Label }), selected = sort.Key },
            });
        }));

        buyer.MapGet("/savedsearches", (HttpContext c) => Locked(() =>
        {
            var searches = c.CurrentUser().SavedSearches.OrderBy(s => s.Name).ToList();
            return Http.Json(new { count = searches.Count, savedSearches = searches.Select(s => new { id = s.Id, name = s.Name, url = $"{config.BuyerBase}/search/vehicles?{s.Query}" }) });
        }));
        buyer.MapPost("/savedsearches", async (HttpContext c) =>
        {
            var body = await c.Body();
            var name = (body.Str("name") ?? "").Trim();
            var alerts = string.Equals(body.Str("receiveStockAlerts"), "true", StringComparison.OrdinalIgnoreCase);
            var query = SavedQuery(body);
            return Locked(() =>
            {
                var user = c.CurrentUser();
                if (name.Length == 0)
                {
                    return Http.Error(400, "InvalidName");
                }
                if (user.SavedSearches.Any(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase)))
                {
                    return Http.Error(400, "AlreadyExists");
                }
                var search = new SavedSearch($"ss-{state.NextId()}", name, query, alerts);
                user.SavedSearches.Add(search);
                return Http.Json(new { id = search.Id, name = search.Name, url = $"{config.BuyerBase}/search/vehicles?{search.Query}" }, 201);
            });
        });
        buyer.MapDelete("/savedsearches", (HttpContext c) => Locked(() =>
        {
            var ids = c.Request.Query["ids"].ToHashSet();
            return c.CurrentUser().SavedSearches.RemoveAll(s => ids.Contains(s.Id)) == 0 ? Http.Error(404, "NotFound") : Results.NoContent();
        }));

        buyer.MapGet("/tracked", (HttpContext c) => Locked(() =>
        {
            var user = c.CurrentUser();
            var lots = user.Tracked.OrderBy(t => t.Value).Select(t => state.LotByVrm(t.Key)).OfType<Lot>().ToList();
            return Http.Json(new { inventoriesSummary = lots.Select(lot => views.InventorySummary(lot, user)), links = Array.Empty<object>() });
        }));
        buyer.MapPost("/tracked/{vrm}", (HttpContext c, string vrm) => Locked(() =>
        {
            var user = c.CurrentUser();
            var lot = state.LotByVrm(vrm);
            if (lot == null)
            {
                return Http.Error(400, "InvalidVRM");
            }
            if (lot.Sale.Status == "ended" || lot.Status != "available")
            {
                return Http.Error(400, "IsInvalidForTracking");
            }
            if (user.Tracked.ContainsKey(lot.Vrm))
            {
                return Http.Error(409, "AlreadyTracked");
            }
            user.Tracked[lot.Vrm] = DateTime.UtcNow;
            return Results.NoContent();
        }));
        buyer.MapDelete("/tracked/{vrm}", (HttpContext c, string vrm) => Locked(() =>
        {
            var key = c.CurrentUser().Tracked.Keys.FirstOrDefault(k => BackendState.Compact(k) == BackendState.Compact(vrm));
            return key != null && c.CurrentUser().Tracked.Remove(key) ? Results.NoContent() : Http.Error(400, "NotTracked");
        }));
        buyer.MapGet("/upnext", (HttpContext c) => Locked(() =>
        {
            var user = c.CurrentUser();
            var lots = user.Tracked.Keys.Select(state.LotByVrm).OfType<Lot>()
                .Where(lot => lot.Sale.Clocked && lot.Sale.IsToday).OrderBy(lot => Views.LotsAway(lot) ?? int.MaxValue).ToList();
            return Http.Json(new { inventoriesSummary = lots.Select(lot => views.InventorySummary(lot, user)), links = Array.Empty<object>() });
        }));
        buyer.MapGet("/recommendations", (HttpContext c) => Locked(() =>
        {
            var user = c.CurrentUser();
            var tracked = user.Tracked.Keys.Select(state.LotByVrm).OfType<Lot>().ToList();
            var makes = tracked.Select(l => l.Make).ToHashSet();
            var lots = state.Lots.Where(BackendState.IsOpen).Where(l => !user.Tracked.ContainsKey(l.Vrm))
                .OrderByDescending(l => makes.Contains(l.Make)).ThenBy(l => l.Sale.Start).Take(6);
            return Http.Json(lots.Select(l => new { vrm = l.Vrm, primaryVehicleDescription = l.Description, imageUrl = $"{config.WebBase}/img/{l.InventoryId}/0.svg" }));
        }));
        buyer.MapGet("/inventoryinterest", (HttpContext c) => Locked(() =>
        {
            var user = c.CurrentUser();
            var vrms = user.Tracked.Keys.Union(user.Notes.Keys, StringComparer.OrdinalIgnoreCase);
            return Http.Json(new
            {
                inventoriesInterest = vrms.Select(vrm => new
                {
                    vrm,
                    saleCode = state.LotByVrm(vrm)?.Sale.Code,
                    information = new { isTracked = user.Tracked.ContainsKey(vrm), note = user.Notes.GetValueOrDefault(vrm) },
                }),
            });
        }));
        buyer.MapMethods("/notes/{vrm}", ["PUT", "POST"], async (HttpContext c, string vrm) =>
        {
            var note = (await c.Body()).Str("note") ?? "";
            return Locked(() =>
            {
                if (state.LotByVrm(vrm) is not { } lot)
                {
                    return Http.Error(404, "InvalidVRM");
                }
                if (note.Length == 0 || note.Length > 500)
                {
                    return Http.Error(400, "InvalidNote");
                }
                c.CurrentUser().Notes[lot.Vrm] = note;
                return Results.NoContent();
            });
        });
        buyer.MapDelete("/notes/{vrm}", (HttpContext c, string vrm) => Locked(() =>
            state.LotByVrm(vrm) is { } lot && c.CurrentUser().Notes.Remove(lot.Vrm) ? Results.NoContent() : Http.Error(404, "NotFound")));

        buyer.MapGet("/inventory/{inventoryId}", (HttpContext c, string inventoryId) => Locked(() =>
            state.LotByInventoryId(inventoryId) is { } lot ? Http.Json(views.InventoryDetails(lot, c.CurrentUser())) : Http.Error(404, "NotFound")));
        buyer.MapGet("/inventory/vrm/{vrm}", (HttpContext c, string vrm) => Locked(() =>
        {
            // From a purchase the inventory id picks the lot the buyer bought, not the VRM's latest one.
            var lot = c.Request.Query("inventoryId") is { } id && state.LotByInventoryId(id) is { } bought ? bought : state.LotByVrm(vrm);
            return lot != null ? Http.Json(views.InventoryDetails(lot, c.CurrentUser())) : Http.Error(404, "NotFound");
        }));
        buyer.MapGet("/liveinventory/{vrm}", (string vrm) => Locked(() =>
            state.LotByVrm(vrm) is { } lot ? Http.Json(views.LiveInventoryDetails(lot)) : Http.Error(404, "NotFound")));
        buyer.MapGet("/inventory/{inventoryId}/biddinginfo", (HttpContext c, string inventoryId) => Locked(() =>
            state.LotByInventoryId(inventoryId) is { } lot ? Http.Json(views.BiddingInfo(lot, c.CurrentUser())) : Http.Error(404, "NotFound")));
        buyer.MapGet("/inventory/{inventoryId}/proxybiddinginfo", (HttpContext c, string inventoryId) => Locked(() =>
            state.LotByInventoryId(inventoryId) is { } lot ? Http.Json(views.ProxyBiddingInfo(lot, c.CurrentUser())) : Http.Error(404, "NotFound")));
        buyer.MapPost("/inventory/{inventoryId}/bid", async (HttpContext c, string inventoryId) => PlaceBid(c, state.LotByInventoryId(inventoryId), await c.Body()));
        buyer.MapPost("/inventory/{inventoryId}/proxybid", async (HttpContext c, string inventoryId) => PlaceProxyBid(c, () => state.LotByInventoryId(inventoryId), await c.Body()));
        buyer.MapPost("/proxybids/{vrm}", async (HttpContext c, string vrm) => PlaceProxyBid(c, () => state.LotByVrm(vrm), await c.Body()));
        buyer.MapDelete("/proxybids/{vrm}", (HttpContext c, string vrm) => Locked(() =>
        {
            var user = c.CurrentUser();
            return state.ProxyBids.RemoveAll(p => p.User == user && BackendState.Compact(p.Lot.Vrm) == BackendState.Compact(vrm)) > 0
                ? Results.NoContent() : Http.Error(404, "NotFound");
        }));
        buyer.MapGet("/proxybids", (HttpContext c) => Locked(() => ProxyBids(c)));
        buyer.MapGet("/bids/facets", () => Http.FacetList(ProxyFacets));
        buyer.MapGet("/bids/facetvalues", (HttpContext c) => Locked(() =>
        {
            var def = ProxyFacets.FirstOrDefault(f => string.Equals(f.Key, c.Request.Query("currentFacet"), StringComparison.OrdinalIgnoreCase));
            var user = c.CurrentUser();
            return def == null ? Http.Error(400, "UnknownFacet")
                : Http.Json(Http.FacetValues(state.ProxyBids.Where(p => p.User == user), def, ProxyFacets, c.Request.Filters(), c.Request));
        }));
        buyer.MapGet("/provisionalbids", (HttpContext c) => Locked(() =>
        {
            var user = c.CurrentUser();
            var bids = state.ProvisionalBids.Where(p => p.User == user && p.Status != "accepted").OrderByDescending(p => p.Lot.Sale.Start).ToList();
            var (page, links, _) = c.Request.Page(bids);
            return Http.Json(new
            {
                links,
                vehicles = page.Select(p => new
                {
                    vehicleDetails = new
                    {
                        mileage = p.Lot.Mileage ?? 0, mileageWarranted = Views.MileageWarranted(p.Lot), grade = p.Lot.Grade, reportUrls = views.Reports(p.Lot),
                        vrm = p.Lot.Vrm, vehicleType = p.Lot.VehicleType, assessment = views.Assessment(p.Lot), make = p.Lot.Make, model = p.Lot.Model,
                        primaryVehicleDescription = p.Lot.Description,
                    },
                    biddingInformation = new { amount = p.AmountPence, currencyCode = BackendState.Currency, status = p.Status, reservePrice = $"{Http.Pounds(p.Lot.ReservePence)}" },
                    saleInformation = new { code = p.Lot.Sale.Code, localCode = p.Lot.Sale.Code, date = p.Lot.Sale.Start },
                    links = new[] { new { rel = "details", href = views.DetailsUrl(p.Lot) } },
                    userNote = user.Notes.GetValueOrDefault(p.Lot.Vrm),
                    images = views.Images(p.Lot),
                }),
            });
        }));

        buyer.MapGet("/auctioncentre", (HttpContext c) => Locked(() => Http.Json(new
        {
            salesToday = SalesOn(DateTime.Today),
            salesTomorrow = SalesOn(DateTime.Today.AddDays(1)),
        })));
        buyer.MapGet("/salecatalogues", () => Locked(() =>
        {
            object Catalogues(DateTime day) => state.Sales.Where(s => s.Clocked && s.Start.ToLocalTime().Date == day).GroupBy(s => s.Branch).Select(g => new
            {
                branchName = g.Key.Name, branchCode = g.Key.Code, lotsAvailable = g.Sum(s => s.Lots.Count(BackendState.IsOpen)),
                firstSaleDate = g.Min(s => s.Start), branchInProgress = g.Any(s => s.Status == "started"),
                saleCatalogueDetailUrl = $"{config.BuyerBase}/salecatalogues/{g.Key.Code}",
            }).ToList();
            return Http.Json(new { saleCataloguesToday = Catalogues(DateTime.Today), saleCataloguesTomorrow = Catalogues(DateTime.Today.AddDays(1)) });
        }));
        buyer.MapGet("/salecatalogues/{branchCode}", (string branchCode) => Locked(() => Http.Json(new
        {
            salesToday = SalesOn(DateTime.Today, branchCode),
            salesTomorrow = SalesOn(DateTime.Today.AddDays(1), branchCode),
        })));

        buyer.MapGet("/termsandconditions", (HttpContext c) => Locked(() => Http.Json(views.TermsStatus(c.CurrentUser()))));
        buyer.MapPost("/termsandconditions/accept", (HttpContext c) => Locked(() =>
        {
            c.CurrentUser().TermsAccepted = true;
            return Results.NoContent();
        }));
        buyer.MapGet("/appversions", (HttpContext c) => Locked(() =>
        {
            var platform = c.Request.Query("platform") ?? "android";
            if (!state.LatestVersions.TryGetValue(platform, out var latest))
            {
                return Http.Error(404, "UnknownPlatform");
            }
            return Http.Json(new
            {
                latest = new { versionCode = latest.Code, versionName = latest.Name, realeaseNotes = latest.Notes },
                minimum = new { versionCode = state.MinimumVersions[platform] },
            });
        }));
        buyer.MapGet("/clerkmessagetranslations", () => Locked(() =>
            Http.Json(new { messages = state.ClerkTranslations.Select(t => new { code = t.Key, text = t.Value }) })));
    }

    private IResult Locked(Func<IResult> action)
    {
        lock (state.Sync)
        {
            return action();
        }
    }

    private IResult Summary(User user, int days)
    {
        var since = DateTime.UtcNow.AddDays(-days);
        var purchases = state.Purchases.Where(p => p.User == user && p.Date >= since).ToList();
        var today = DateTime.Today;
        var tracked = user.Tracked.Keys.Select(state.LotByVrm).OfType<Lot>().ToList();
        var openLots = state.Lots.Where(BackendState.IsOpen).ToList();
        var activeBids = openLots.Where(l => l.CurrentBid?.User == user).Select(l => l.Sale).ToList();
        var proxies = state.ProxyBids.Where(p => p.User == user).ToList();
        var sundry = state.Invoices.Where(i => i.User == user && i.Type == "sundry" && !i.Paid).ToList();
        var claims = state.Claims.Where(c => c.Purchase.User == user && c.CompletionStatus != "completed").ToList();
        var bookings = state.CollectionBookings.Where(b => b.User == user).ToList();
        var deliveries = purchases.Where(p => p.Delivery != null).Select(p => p.Delivery!).ToList();
        return Http.Json(new
        {
            customer = new { cardColour = user.CardColour },
            savedSearchesCount = user.SavedSearches.Count,
            trackedVehiclesCount = tracked.Count,
            trackedVehiclesOnSaleToday = tracked.Count(l => l.Sale.IsToday && BackendState.IsOpen(l)),
            activeBidsCount = activeBids.Count + proxies.Count,
            activeBidsCountForToday = activeBids.Count(s => s.IsToday) + proxies.Count(p => p.Lot.Sale.IsToday),
            lostBidsCount = state.Lots.Count(l => l.Status is "sold" or "notsold" && l.Bids.Any(b => b.User == user) && l.Buyer != user),
            myPurchasesCount = purchases.Count,
            invoicesReadyToPay = state.Invoices.Count(i => i.User == user && i.Type == "vehicle" && !i.Paid),
            collectionsBookedDueToCollectTodayCount = bookings.Where(b => b.Start.ToLocalTime().Date == today).Sum(b => b.Vehicles.Count),
            collectionsBookedCount = bookings.Sum(b => b.Vehicles.Count),
            collectionsReadyToBookCount = purchases.Count(p => p.Booking == null && p.Delivery == null),
            deliveriesBookedCount = deliveries.Count,
            deliveriesReadyToBookCount = purchases.Count(p => p.Booking == null && p.Delivery == null),
            deliveriesToBeDeliveredTodayCount = deliveries.Count(d => d.Arrival.Date == today),
            deliveriesReadyToBookDueTodayCount = purchases.Count(p => p.Booking == null && p.Delivery == null && p.Invoice.Due.ToLocalTime().Date == today),
            hasNoBuyerRights = !user.IsTrade,
            totalActiveClaims = claims.Count,
            totalActionRequiredClaims = claims.Count(c => c.CompletionStatus == "contactrequired"),
            invoicesSundryReadyToPay = sundry.Count,
            totalUnpaidSundryInvoicesAmount = sundry.Sum(i => i.GrossPence),
            dataUnavailable = Array.Empty<string>(),
        });
    }

    /// <summary>Lots on sale that match the filters, the free text (q) and the unknown-value toggles.</summary>
    private List<Lot> Search(HttpContext context)
    {
        var filters = context.Request.Filters("missingMileage", "awaitingAppraisal");
        return OpenLotsMatchingText(context).Where(lot => Http.Matches(lot, SearchFacets, filters, context.Request)).ToList();
    }

    /// <summary>Lots on sale (of the sale named by saleCode, if any) whose registration or description holds the free text (q), if any.</summary>
    private IEnumerable<Lot> OpenLotsMatchingText(HttpContext context)
    {
        var text = context.Request.Query("q")?.Trim();
        var sale = context.Request.Query("saleCode");
        return state.Lots.Where(BackendState.IsOpen).Where(lot => sale == null || string.Equals(lot.Sale.Code, sale, StringComparison.OrdinalIgnoreCase))
            .Where(lot => string.IsNullOrEmpty(text) || BackendState.Compact(lot.Vrm).Contains(BackendState.Compact(text))
                          || lot.Description.Contains(text, StringComparison.OrdinalIgnoreCase));
    }

    private IResult SearchFacet(HttpContext context, bool range)
    {
        var key = context.Request.Query("currentFacet") ?? context.Request.Query("facet");
        var def = SearchFacets.FirstOrDefault(f => string.Equals(f.Key, key, StringComparison.OrdinalIgnoreCase) && (f.Number != null) == range);
        if (def == null)
        {
            return Http.Error(400, "UnknownFacet");
        }
        var lots = OpenLotsMatchingText(context);
        var filters = context.Request.Filters("missingMileage", "awaitingAppraisal");
        return Http.Json(range ? Http.RangeFacetValues(lots, def, SearchFacets, filters, context.Request) : Http.FacetValues(lots, def, SearchFacets, filters, context.Request));
    }

    /// <summary>The search query a saved search stands for, from the body's filterQuery ({key: [values]}) and additionalQuery ({key: value}).</summary>
    private static string SavedQuery(System.Text.Json.Nodes.JsonNode? body)
    {
        var filters = (body?["filterQuery"] as System.Text.Json.Nodes.JsonObject ?? [])
            .SelectMany(f => (f.Value as System.Text.Json.Nodes.JsonArray ?? []).Select(v => new KeyValuePair<string, string?>(f.Key, v?.ToString())));
        var additional = (body?["additionalQuery"] as System.Text.Json.Nodes.JsonObject ?? [])
            .Where(a => a.Key != "page").Select(a => new KeyValuePair<string, string?>(a.Key, a.Value?.ToString()));
        return QueryString.Create(filters.Concat(additional)).Value?.TrimStart('?') ?? "";
    }

    private object SalesOn(DateTime day, string? branchCode = null) => new
    {
        // A sale that has ended leaves the list, as the app drops it when the hub says so.
        sales = state.Sales.Where(s => s.Clocked && s.Status != "ended" && s.Start.ToLocalTime().Date == day && (branchCode == null || s.Branch.Code == branchCode)).OrderBy(s => s.Start).Select(s => new
        {
            publishedSaleCode = s.Code,
            publishedSaleName = s.Name,
            saleDate = s.Start,
            branchName = s.Branch.Name,
            hallName = s.Branch.Hall,
            lotsAvailable = s.Lots.Count(BackendState.IsOpen),
            saleStatus = s.Status,
            vendors = s.Lots.GroupBy(l => l.Make).Select(g => new
            {
                name = $"{g.Key} Finance", code = g.Key.ToUpperInvariant(), lotsAvailable = g.Count(BackendState.IsOpen),
                searchUrl = $"{config.BuyerBase}/search/vehicles?saleCode={Uri.EscapeDataString(s.Code)}&Make={Uri.EscapeDataString(g.Key)}",
            }),
            currentLot = s.CurrentLot?.LotNumber,
            saleTimelineUrl = $"{config.BuyerBase}/search/vehicles?saleCode={Uri.EscapeDataString(s.Code)}&sort=SaleDate",
            searchUrl = $"{config.BuyerBase}/search/vehicles?saleCode={Uri.EscapeDataString(s.Code)}",
        }).ToList(),
        lotsAvailableForBranch = state.Sales.Where(s => s.Start.ToLocalTime().Date == day && (branchCode == null || s.Branch.Code == branchCode)).Sum(s => s.Lots.Count(BackendState.IsOpen)),
    };

    private static readonly FacetDef<ProxyBid>[] ProxyFacets =
    [
        new("BidStatus", "Bid status", "radio", p => p.Status == "suspended" ? "Suspended" : "Active"),
        new("VehicleType", "Vehicle type", "multiselectlist", p => p.Lot.VehicleType),
        new("Make", "Make", "multiselectlist", p => p.Lot.Make),
        new("Model", "Model", "groupedmultiselectlist", p => p.Lot.Model, p => p.Lot.Make),
        new("Location", "Location", "multiselectlist", p => p.Lot.Sale.Branch.Name),
    ];

    private IResult ProxyBids(HttpContext context)
    {
        var user = context.CurrentUser();
        var mine = state.ProxyBids.Where(p => p.User == user).ToList();
        var filters = context.Request.Filters();
        var matching = mine.Where(p => Http.Matches(p, ProxyFacets, filters, context.Request));
        var sorted = (context.Request.Query("sort") switch
        {
            "AmountHighToLow" => matching.OrderByDescending(p => p.AmountPence),
            "AmountLowToHigh" => matching.OrderBy(p => p.AmountPence),
            _ => matching.OrderBy(p => p.Lot.Sale.Start).ThenBy(p => p.Lot.LotId),
        }).ToList();
        var (page, links, pages) = context.Request.Page(sorted);
        return Http.Json(new
        {
            suspendedBidsTotalResults = mine.Count(p => p.Status == "suspended"),
            totalResults = sorted.Count,
            numberOfPages = pages,
            links,
            sortOptions = new[] { new { key = "SaleDate", label = "Sale date" }, new { key = "AmountHighToLow", label = "Bid: high to low" }, new { key = "AmountLowToHigh", label = "Bid: low to high" } },
            vehicles = page.Select(p => new
            {
                vehicleDetails = new { make = p.Lot.Make, model = p.Lot.Model, vrm = p.Lot.Vrm, vehicleType = p.Lot.VehicleType, lotNumber = p.Lot.LotNumber, significantFields = views.SignificantFields(p.Lot), primaryVehicleDescription = p.Lot.Description },
                biddingInformation = new
                {
                    userCanPlaceBid = Views.TakesProxyBids(p.Lot), biddingViewType = "proxy", userBidStatus = Views.UserProxyBidStatus(p),
                    bidIncrement = BackendState.IncrementPence(BackendState.MinimumBidPence(p.Lot)), currencyCode = p.Currency, proxyBid = views.ProxyBid(user, p.Lot), expiryDate = p.Expiry,
                },
                saleInformation = new { startDate = p.Lot.Sale.Start, status = Views.SaleStatus(p.Lot.Sale), code = p.Lot.Sale.Code, localSaleCode = p.Lot.Sale.Code, name = p.Lot.Sale.Name },
                links = new[] { new { rel = "details", href = views.DetailsUrl(p.Lot) } },
                images = views.Images(p.Lot),
            }),
        });
    }

    /// <summary>A bid or buy-now on a tender or fixed-price lot (body: amount in pounds, currencyCode, action BID or BUYNOW).</summary>
    private IResult PlaceBid(HttpContext context, Lot? lot, System.Text.Json.Nodes.JsonNode? body)
    {
        lock (state.Sync)
        {
            var user = context.CurrentUser();
            if (lot == null)
            {
                return Http.Error(404, "NotFound");
            }
            if (!user.IsTrade)
            {
                return Http.Error(403, "NoBuyingRights");
            }
            if (!user.TermsAccepted)
            {
                return BidResponse(lot, user, 200, termsNeeded: true);
            }
            if (!string.Equals(body.Str("currencyCode") ?? BackendState.Currency, BackendState.Currency, StringComparison.OrdinalIgnoreCase))
            {
                return BidResponse(lot, user, 400, "InvalidCurrency");
            }
            var amount = (long)Math.Round((body.Decimal("amount") ?? 0) * 100);
            var buyNow = string.Equals(body.Str("action"), "BUYNOW", StringComparison.OrdinalIgnoreCase) || body.Str("action") == "1";
            if (buyNow && lot.BuyNowPence is { } price && amount != price)
            {
                return BidResponse(lot, user, 400, "InvalidBuyNowAmount", price);
            }
            if (buyNow)
            {
                return state.BuyNow(lot, user) != null ? BidResponse(lot, user, 200) : BidResponse(lot, user, 400, "LotNotAvailable");
            }
            var error = lot.Sale.Channel == "tender" ? state.PlaceBid(lot, user, amount, "Online") : "LotNotAvailable";
            return error == null ? BidResponse(lot, user, 200) : BidResponse(lot, user, 400, error, BackendState.MinimumBidPence(lot));
        }
    }

    /// <summary>A proxy (maximum) bid in pence on a lot of a physical or live sale; placing it again replaces it and re-activates a suspended one.</summary>
    private IResult PlaceProxyBid(HttpContext context, Func<Lot?> find, System.Text.Json.Nodes.JsonNode? body)
    {
        lock (state.Sync)
        {
            var user = context.CurrentUser();
            var lot = find();
            if (lot == null)
            {
                return Http.Error(404, "NotFound");
            }
            if (!user.IsTrade)
            {
                return Http.Error(403, "NoBuyingRights");
            }
            if (!user.TermsAccepted)
            {
                return BidResponse(lot, user, 400, termsNeeded: true);
            }
            if (!Views.TakesProxyBids(lot))
            {
                return BidResponse(lot, user, 400, "LotNotAvailable");
            }
            var amount = body.Long("amount") ?? 0;
            var minimum = BackendState.MinimumBidPence(lot);
            if (amount < minimum)
            {
                return BidResponse(lot, user, 400, "BidTooLow", minimum);
            }
            var proxy = state.ProxyBids.FirstOrDefault(p => p.User == user && p.Lot == lot);
            if (proxy == null)
            {
                proxy = new ProxyBid { User = user, Lot = lot, Created = DateTime.UtcNow };
                state.ProxyBids.Add(proxy);
            }
            proxy.AmountPence = amount;
            proxy.Currency = body.Str("currencyCode") ?? BackendState.Currency;
            proxy.Expiry = body.Date("expiryDate") ?? lot.Sale.End;
            proxy.Status = "active";
            return BidResponse(lot, user, 200);
        }
    }

    private IResult BidResponse(Lot lot, User user, int status, string? reason = null, long extra = 0, bool termsNeeded = false) => Http.Json(new
    {
        error = reason ?? (termsNeeded ? "TermsAndConditionsNeedAccepting" : null),
        isSuccess = status == 200 && !termsNeeded,
        isPartiallySuccessful = false,
        biddingInfo = views.BiddingInfo(lot, user),
        termsAndConditionsAcceptanceStatus = views.TermsStatus(user),
        validationError = reason == null ? null : new { reason, extra },
    }, status);
}
