// Stand-in for the buyer backend: the JSON shapes of lots, sales and bidding state, named as the app's data classes read them.
using BuyerBackend.State;

namespace BuyerBackend.Api;

public class Views(BackendConfig config, BackendState state)
{
    public string Buyer => config.BuyerBase;

    public string DetailsUrl(Lot lot) => $"{Buyer}/inventory/{lot.InventoryId}";

    public object[] Images(Lot lot) => Enumerable.Range(0, 4).Select(i =>
    {
        var uri = $"{config.WebBase}/img/{lot.InventoryId}/{i}.svg";
        return (object)new { imageType = i == 0 ? "master" : "exterior", imageURI = uri, imageSizes = new[] { new { fullSize = true, imageURI = uri } } };
    }).ToArray();

    public object[] Reports(Lot lot)
    {
        var reports = new List<object>
        {
            new { rel = "conditionreporturl", href = $"{config.WebBase}/reports/{lot.InventoryId}/condition", type = "standard" },
            new { rel = "mechanicalreporturl", href = $"{config.WebBase}/reports/{lot.InventoryId}/mechanical", type = lot.MechanicalReport },
        };
        if (lot.FuelType == "Electric")
        {
            reports.Add(new { rel = "evbatteryreporturl", href = $"{config.WebBase}/reports/{lot.InventoryId}/battery", type = "electrichybrid" });
        }
        return reports.ToArray();
    }

    public object Assessment(Lot lot)
    {
        static string Severity(int amber, int red) => red > 0 ? "red" : amber > 0 ? "amber" : "green";
        var (amber, red) = (lot.Findings.Sum(f => f.Amber), lot.Findings.Sum(f => f.Red));
        return new
        {
            assessmentType = new { type = lot.MechanicalReport, subtype = "" },
            conditionSummaries = new[] { new { reportType = lot.MechanicalReport, severityType = Severity(amber, red), numberOfItems = amber + red } },
            // The six categories of the mechanical report, which the details page shows each in its place.
            categoryMapping = lot.Findings.Select(f => new
            {
                key = f.Key, label = f.Label, severityCode = Severity(f.Amber, f.Red), numberOfGreen = f.Checks - f.Amber - f.Red, numberOfAmber = f.Amber, numberOfRed = f.Red,
            }),
        };
    }

    public object SignificantFields(Lot lot) => new
    {
        changes = lot.Changes.Select(c => new { field = c.Field, oldValue = c.OldValue, newValue = c.NewValue }),
        language = "en-GB",
        fields = lot.SignificantFields,
    };

    public object AdditionalInformation(Lot lot) => new
    {
        emissions = new { cO2 = lot.FuelType == "Electric" ? "0" : $"{90 + lot.EngineCc / 20}", nox = lot.Nox },
        numberOfKeys = $"{lot.Keys}",
        // The mileage at the last MOT, a year before the next falls due; none before the first (three years from registration).
        dvsaMileageEntries = lot.Mileage is { } m && lot.MotExpiry > lot.Registered.AddYears(3)
            ? new[] { new { mileage = $"{m * 8 / 10}", completedDate = lot.MotExpiry.AddYears(-1) } } : [],
        mot = new { expiryDate = lot.MotExpiry.ToString("yyyy-MM-dd") },
        advisoryItems = lot.Advisories.Select(a => new { name = a }),
        evBattery = new { isApplicable = lot.BatteryHealth != null, batteryCondition = lot.BatteryHealth },
    };

    /// <summary>Keyed by the invariant keys the app looks the rows up by.</summary>
    public object[] DescriptionItems(Lot lot) =>
    [
        new { invariantKey = "VehicleDescription", label = "Description", information = lot.Description },
        new { invariantKey = "RegistrationNumber", label = "Registration", information = lot.Vrm },
        new { invariantKey = "Mileage", label = "Mileage", information = lot.Mileage is { } m ? $"{m}" : "Unknown" },
        new { invariantKey = "ColourManufacturer", label = "Colour", information = lot.Colour },
        new { invariantKey = "FuelType", label = "Fuel", information = lot.FuelType },
        new { invariantKey = "Gearbox", label = "Transmission", information = lot.Transmission },
        new { invariantKey = "NumberOfDoors", label = "Doors", information = $"{lot.Doors}" },
        new { invariantKey = "DateRegistered", label = "First registered", information = lot.Registered.ToString("dd/MM/yyyy") },
        new { invariantKey = "NumberOfOwners", label = "Owners", information = $"{1 + lot.AgeYears / 3}" },
        new { invariantKey = "VehicleGrade", label = "Grade", information = lot.Grade },
        new { invariantKey = "ServiceHistoryIndicator", label = "Service history", information = lot.ServiceHistory },
        new { invariantKey = "LastHistoryServiceDate", label = "Last service date", information = lot.LastService?.ToString("dd/MM/yyyy") ?? "" },
        new { invariantKey = "LogBookStatusIndicator", label = "Log book", information = lot.LogBook ? "Present" : "Not present" },
        new { invariantKey = "VATType", label = "VAT type", information = lot.VatType },
        new { invariantKey = "MOTDate", label = "MOT expiry", information = lot.MotExpiry.ToString("dd/MM/yyyy") },
    ];

    /// <summary>yes, no or (no reading) unknown, the values the lists' abbreviated status reads.</summary>
    public static string MileageWarranted(Lot lot) => lot.Mileage == null ? "unknown" : lot.MileageWarranted ? "yes" : "no";

    /// <summary>A price as the lists show it, e.g. "£20,601".</summary>
    public static string? Price(int? pounds) => pounds is { } p ? $"£{p:n0}" : null;

    /// <summary>A buy-now price as the app parses it, a sign and whole pounds ("£20601"); "£0" for none.</summary>
    public static string BuyNowText(Lot lot) => $"£{(lot.BuyNowPence ?? 0) / 100}";

    /// <summary>A sale channel in the words the app uses for it, as the Sale type filters show it.</summary>
    public static string ChannelName(string channel) =>
        channel switch { "tender" => "Bid Now", "fixedprice" => "Buy Now", "liveonline" => "Live online", "physicalauction" => "Auction hall", _ => channel };

    public static string Equipment(Lot lot) => string.Join(", ", lot.Equipment.Select(e => e.Name));

    public object SearchItem(Lot lot, User user) => new
    {
        vrm = lot.Vrm,
        saleCode = lot.Sale.Code,
        saleDate = lot.Sale.Start,
        saleEndDate = lot.Sale.End,
        saleLocation = lot.Sale.Branch.Name,
        hallName = lot.Sale.Branch.Hall,
        saleType = lot.Sale.Name,
        vehicleType = lot.VehicleType,
        primaryVehicleDescription = lot.Description,
        make = lot.Make,
        model = lot.Model,
        engineCapacity = lot.EngineCc > 0 ? $"{lot.EngineCc}" : null,
        derivative = lot.Derivative,
        bodyType = lot.BodyType,
        mileageWarranted = MileageWarranted(lot),
        mileage = lot.Mileage ?? 0,
        capClean = Price(lot.CapClean),
        grade = lot.Grade,
        reportUrls = Reports(lot),
        isTracked = user.Tracked.ContainsKey(lot.Vrm),
        userNote = user.Notes.GetValueOrDefault(lot.Vrm),
        detailsUrl = DetailsUrl(lot),
        images = Images(lot),
        lotNumber = lot.LotNumber,
        isRecentlyAdded = lot.LotId % 5 == 0,
        saleChannel = lot.Sale.Channel,
        numberOfOwners = $"{1 + lot.AgeYears / 3}",
        fuelType = lot.FuelType,
        transmission = lot.Transmission,
        serviceHistoryType = lot.ServiceHistory,
        logBookStatus = lot.LogBook,
        assessment = Assessment(lot),
        buyNowPrice = lot.BuyNowPence != null ? BuyNowText(lot) : null,
        inventoryData = new { inventoryID = lot.InventoryId },
        additionalInformation = AdditionalInformation(lot),
    };

    public object SaleDetails(Sale sale) => new
    {
        saleCode = sale.Code,
        saleDate = sale.Start,
        saleEndDate = sale.End,
        saleTypeName = sale.Name,
        saleLocation = sale.Branch.Name,
        hallName = sale.Branch.Hall,
        saleChannel = sale.Channel,
        sourceSystem = sale.SourceSystem,
        saleStatus = SaleStatus(sale),
        lolSaleCode = sale.LolCode,
        localSaleLocation = sale.Branch.Name,
        localSaleName = sale.Name,
    };

    /// <summary>The SaleStatus enum names: Confirmed (not started yet), InProgress, Ended.</summary>
    public static string SaleStatus(Sale sale) => sale.Status switch { "started" => "InProgress", "ended" => "Ended", _ => "Confirmed" };

    public object InventoryDetails(Lot lot, User user) => new
    {
        vehicleDetails = new
        {
            make = lot.Make,
            model = lot.Model,
            vrm = lot.Vrm,
            vehicleType = lot.VehicleType,
            vehicleTypeDescription = lot.BodyType,
            manufacturerColour = $"{lot.Colour} Metallic",
            colourGeneric = lot.Colour,
            mileageWarranted = MileageWarranted(lot),
            lastHistoryServiceMileage = lot.Mileage is { } m && lot.LastService != null ? $"{m - m % 1000}" : null,
            mileageToNextService = lot.MileageToNextService is { } next ? $"{next}" : null,
            comments = "",
            equipment = Equipment(lot),
            // Each declaration the seed knows, true where the lot makes it.
            declaration = Seed.Declarations.ToDictionary(name => name, lot.Declarations.Contains),
            serviceHistory = new
            {
                lastService = lot.LastService is { } last ? new { date = last, mileage = lot.Mileage - lot.Mileage % 1000, type = "Main dealer" } : null,
                serviceCount = new { total = lot.Services, mainDealer = Math.Max(0, lot.Services - 1) }, notes = "",
            },
            insuranceTotalLoss = lot.TotalLosses.Select(loss => new { lossCode = loss.Category, lossDate = loss.Date }),
            equipmentItems = lot.Equipment.Select(e => new { code = e.Name.ToUpperInvariant(), name = e.Name, category = new { code = e.Category.ToUpperInvariant(), name = e.Category } }),
            additionalInformation = AdditionalInformation(lot),
            vehicleDescriptionItems = DescriptionItems(lot),
            reportUrls = Reports(lot),
            priceItems = new[] { new { invariantKey = "CAPClean", label = "CAP clean", information = Price(lot.CapClean) ?? "Awaiting appraisal" } },
            isTracked = user.Tracked.ContainsKey(lot.Vrm),
            significantFields = SignificantFields(lot),
            assessment = Assessment(lot),
            inventoryData = new { inventoryID = lot.InventoryId },
        },
        lotDetails = new { lotNumber = lot.LotNumber, lotsAway = LotsAway(lot), lotNote = user.Notes.GetValueOrDefault(lot.Vrm), images = Images(lot) },
        saleDetails = SaleDetails(lot.Sale),
        // Online tender and fixed-price lots are bid on or bought now; lots of physical and live sales take proxy bids.
        links = lot.Sale.Channel is "tender" or "fixedprice"
            ? new object[] { new { rel = "biddingInfo", href = $"{DetailsUrl(lot)}/biddinginfo" }, new { rel = "bid", href = $"{DetailsUrl(lot)}/bid" } }
            : new object[] { new { rel = "proxybiddingInfo", href = $"{DetailsUrl(lot)}/proxybiddinginfo" }, new { rel = "proxybid", href = $"{DetailsUrl(lot)}/proxybid" } },
        hpi = new
        {
            optionsPrice = lot.HpiOptionsPrice, optionsRating = lot.HpiRating, vehiclePriceWithVat = (decimal)(lot.CapClean ?? 0), totalPrice = (decimal)(lot.CapClean ?? 0) + lot.HpiOptionsPrice,
            specCheckOptions = lot.HpiOptions.Select(o => new { shortDescription = o.Name, longDescription = o.Name, optionPrice = o.Price, basicPrice = Math.Round(o.Price / 1.2m, 2), optionKind = "Factory" }),
        },
    };

    public object LiveInventoryDetails(Lot lot) => new
    {
        vrm = lot.Vrm,
        primaryVehicleDescription = lot.Description,
        assessment = Assessment(lot),
        lotNumber = lot.LotNumber,
        vehicleType = lot.VehicleType,
        images = Images(lot),
        saleDate = lot.Sale.Start,
        saleCode = lot.Sale.Code,
        saleName = lot.Sale.Name,
        saleLocation = lot.Sale.Branch.Name,
        localSaleLocation = lot.Sale.Branch.Name,
        localSaleName = lot.Sale.Name,
        hallName = lot.Sale.Branch.Hall,
        cosmeticGrade = lot.Grade,
        capClean = Price(lot.CapClean),
        mileage = lot.Mileage,
        mileageWarranted = MileageWarranted(lot),
        detailsUrl = DetailsUrl(lot),
        reportUrls = Reports(lot),
        vehicleDescriptionItems = DescriptionItems(lot),
        equipment = Equipment(lot),
        additionalInformation = AdditionalInformation(lot),
        links = new[] { new { rel = "proxybiddingInfo", href = $"{DetailsUrl(lot)}/proxybiddinginfo" } },
    };

    /// <summary>Lots to go before this one in its running sale; null outside today's clocked sales and once the lot has come up and gone.</summary>
    public static int? LotsAway(Lot lot)
    {
        var sale = lot.Sale;
        var away = sale.Lots.IndexOf(lot) - Math.Max(sale.CurrentIndex, 0);
        return sale.Clocked && sale.IsToday && sale.Status != "ended" && lot.Status == "available" && away >= 0 ? away : null;
    }

    /// <summary>now, near, far, finished, sold or withdrawn, as the up-next timeline reads it.</summary>
    public static string TimelineStatus(Lot lot)
    {
        if (lot.Status is "withdrawn" or "sold")
        {
            return lot.Status;
        }
        if (lot.Status != "available" || lot.Sale.Status == "ended")
        {
            return "finished";
        }
        return LotsAway(lot) switch { null => "far", 0 when lot.Sale.Status == "started" => "now", <= 5 => "near", _ => "far" };
    }

    public object InventorySummary(Lot lot, User user) => new
    {
        vehicleSummary = new
        {
            registrationNumber = lot.Vrm,
            vehicleType = lot.VehicleType,
            vehicleDescription = lot.Description,
            mileageValue = lot.Mileage,
            mileageWarranted = MileageWarranted(lot),
            capClean = Price(lot.CapClean),
            detailsUrl = DetailsUrl(lot),
            grade = lot.Grade,
            inventoryID = lot.InventoryId,
        },
        lotSummary = new
        {
            masterImage = $"{config.WebBase}/img/{lot.InventoryId}/0.svg",
            lotNumber = lot.LotNumber,
            lotNote = user.Notes.GetValueOrDefault(lot.Vrm),
            lotsAway = LotsAway(lot),
            lotAwayType = LotsAway(lot) == null ? null : lot.Sale.Status == "started" ? "Actual" : "Estimated",
            lotStatus = TimelineStatus(lot),
            buyNowPrice = BuyNowText(lot),
        },
        saleSummary = new
        {
            saleCode = lot.Sale.Code,
            lolSaleCode = lot.Sale.LolCode,
            saleDate = lot.Sale.Start,
            saleEndDate = lot.Sale.End,
            saleTypeName = lot.Sale.Name,
            saleLocation = lot.Sale.Branch.Name,
            hallName = lot.Sale.Branch.Hall,
            saleStatus = SaleStatus(lot.Sale),
            saleChannel = lot.Sale.Channel,
        },
    };

    public object TermsStatus(User user) => new { termsAndConditionsNeedAccepting = !user.TermsAccepted, termsAndConditionsLink = $"{config.WebBase}/legal/terms-conditions" };

    public object? ProxyBid(User user, Lot lot)
    {
        var proxy = state.ProxyBids.FirstOrDefault(p => p.User == user && p.Lot == lot);
        return proxy == null ? null : new
        {
            amount = proxy.AmountPence,
            currencyCode = proxy.Currency,
            registration = lot.Vrm,
            significantFields = SignificantFields(lot),
            created = proxy.Created,
            expiryDate = proxy.Expiry,
            status = proxy.Status,
        };
    }

    /// <summary>nobid, or bidactive for any bid the user holds (a suspended one too: its proxyBid.status tells that).</summary>
    public static string UserProxyBidStatus(ProxyBid? proxy) => proxy == null ? "nobid" : "bidactive";

    /// <summary>Proxy bids are left on lots of physical and live sales before the lot comes up.</summary>
    public static bool TakesProxyBids(Lot lot) =>
        BackendState.IsOpen(lot) && lot.Sale.Channel is "physicalauction" or "liveonline" && lot.Sale.Lots.IndexOf(lot) > lot.Sale.CurrentIndex;

    public object ProxyBiddingInfo(Lot lot, User user) => new
    {
        userCanPlaceBid = user.IsTrade && TakesProxyBids(lot),
        biddingViewType = "proxy",
        userBidStatus = UserProxyBidStatus(state.ProxyBids.FirstOrDefault(p => p.User == user && p.Lot == lot)),
        currencyCode = BackendState.Currency,
        bidIncrement = BackendState.IncrementPence(BackendState.MinimumBidPence(lot)),
        proxyBid = ProxyBid(user, lot),
    };

    public object BiddingInfo(Lot lot, User user)
    {
        var bid = lot.CurrentBid;
        var userHasBid = lot.Bids.Any(b => b.User == user);
        var open = BackendState.IsOpen(lot);
        return new
        {
            vrm = lot.Vrm,
            userCanPlaceBid = user.IsTrade && open && lot.Sale.Channel is "tender" or "fixedprice",
            biddingViewType = lot.Sale.Channel == "fixedprice" ? "BuyNowOnly" : lot.BuyNowPence != null ? "BidNowBuyNow" : "BidNowOnly",
            userBidStatus = bid == null || !userHasBid ? "NoBids" : bid.User == user ? "WithYou" : "AgainstYou",
            currencyCode = BackendState.Currency,
            bidIncrement = Http.Pounds(BackendState.IncrementPence(bid?.AmountPence ?? lot.StartPence)),
            currentBidAmount = Http.Pounds(bid?.AmountPence ?? 0),
            startingBidAmount = Http.Pounds(lot.StartPence),
            buyNowPrice = lot.BuyNowPence is { } b && open ? Http.Pounds(b) : (decimal?)null,
            reserveMet = bid != null && bid.AmountPence >= lot.ReservePence,
            saleStatus = SaleStatus(lot.Sale),
            saleStartDate = lot.Sale.Start,
            saleEndDate = lot.Sale.End,
            lotStatus = lot.Status switch { "sold" => "Sold", "notsold" => "NotSold", "withdrawn" => "Withdrawn", "provisional" => "ProvisionallySold", _ => "Available" },
            // The user's proxy bid, else the most they bid on the lot; 0 for neither, as the bidding panel reads it.
            myMaxProxy = Http.Pounds(state.ProxyBids.FirstOrDefault(p => p.User == user && p.Lot == lot)?.AmountPence
                                     ?? lot.Bids.Where(b => b.User == user).Select(b => b.AmountPence).DefaultIfEmpty().Max()),
            proxyBid = ProxyBid(user, lot),
        };
    }
}
