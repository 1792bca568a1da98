// Stand-in for the buyer backend: request helpers shared by the routes (current user, errors, bodies, filters, facets, paging).
using System.Globalization;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using BuyerBackend.State;
using Microsoft.AspNetCore.Http.Extensions;

namespace BuyerBackend.Api;

/// <summary>A facet over items of type T: discrete values (optionally grouped) or, with Number and Steps, a range.</summary>
public record FacetDef<T>(string Key, string Label, string Type, Func<T, string?> Value, Func<T, string?>? Group = null,
    Func<T, double?>? Number = null, int[]? Steps = null, string Unit = "", string? UnknownToggle = null);

public static class Http
{
    public const string UserItem = "user";

    public static User CurrentUser(this HttpContext context) => (User)context.Items[UserItem]!;

    public static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web)
    {
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
    };

    /// <summary>Serialises at once (under the caller's lock), omitting nulls so no non-nullable field of the app's classes gets one.</summary>
    public static IResult Json(object? value, int status = 200) =>
        Results.Text(JsonSerializer.Serialize(value, JsonOptions), "application/json", Encoding.UTF8, status);

    public static IResult Error(int status, string code) => Json(new { error = code }, status);

    public static async Task<JsonNode?> Body(this HttpContext context)
    {
        using var reader = new StreamReader(context.Request.Body);
        var text = await reader.ReadToEndAsync();
        return string.IsNullOrWhiteSpace(text) ? null : JsonNode.Parse(text, new JsonNodeOptions { PropertyNameCaseInsensitive = true });
    }

    public static string? Str(this JsonNode? node, string name) => node is JsonObject o && o[name] is JsonValue v ? v.ToString() : null;

    public static long? Long(this JsonNode? node, string name) =>
        decimal.TryParse(node.Str(name), NumberStyles.Number, CultureInfo.InvariantCulture, out var value) ? (long)value : null;

    public static decimal? Decimal(this JsonNode? node, string name) =>
        decimal.TryParse(node.Str(name), NumberStyles.Number, CultureInfo.InvariantCulture, out var value) ? value : null;

    public static DateTime? Date(this JsonNode? node, string name) =>
        DateTime.TryParse(node.Str(name), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var value) ? value : null;

    public static string? Query(this HttpRequest request, string name) => request.Query[name].FirstOrDefault(v => !string.IsNullOrEmpty(v));

    /// <summary>Filters sent as repeated parameters (Make=Ford&amp;Make=BMW) or comma lists, less the reserved keys.</summary>
    public static Dictionary<string, List<string>> Filters(this HttpRequest request, params string[] reserved)
    {
        var skip = new HashSet<string>(reserved.Concat(["page", "pageSize", "sort", "q", "sessionId", "currentFacet", "numberOfDays", "tab"]), StringComparer.OrdinalIgnoreCase);
        return request.Query.Where(pair => !skip.Contains(pair.Key))
            .ToDictionary(pair => pair.Key,
                pair => pair.Value.SelectMany(v => (v ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)).ToList(),
                StringComparer.OrdinalIgnoreCase);
    }

    public static bool Matches<T>(T item, IEnumerable<FacetDef<T>> defs, Dictionary<string, List<string>> filters, HttpRequest request, string? except = null)
    {
        // The app's toggles default to including vehicles whose value is unknown and send "False" to leave them out, with or without a range.
        if (defs.Any(d => d.UnknownToggle != null && d.Number!(item) == null && !string.Equals(d.Key, except, StringComparison.OrdinalIgnoreCase)
                          && string.Equals(request.Query(d.UnknownToggle), "false", StringComparison.OrdinalIgnoreCase)))
        {
            return false;
        }
        foreach (var (key, values) in filters)
        {
            var def = defs.FirstOrDefault(d => string.Equals(d.Key, key, StringComparison.OrdinalIgnoreCase));
            if (def == null || values.Count == 0 || string.Equals(key, except, StringComparison.OrdinalIgnoreCase))
            {
                continue;
            }
            if (def.Number != null)
            {
                var number = def.Number(item);
                if (number != null && !values.Any(v => InRange(v, number.Value)))
                {
                    return false;
                }
            }
            else if (!values.Contains(def.Value(item) ?? "", StringComparer.OrdinalIgnoreCase))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>"&lt;from&gt;&lt;unit&gt;..&lt;to&gt;&lt;unit&gt;", e.g. "0mi..20000mi"; the units are ignored.</summary>
    private static bool InRange(string range, double value)
    {
        var ends = range.Split("..");
        static double? Number(string text)
        {
            var digits = new string(text.Where(c => char.IsDigit(c) || c == '.').ToArray());
            return double.TryParse(digits, NumberStyles.Float, CultureInfo.InvariantCulture, out var n) ? n : null;
        }
        var from = Number(ends[0]) ?? double.MinValue;
        var to = ends.Length > 1 ? Number(ends[1]) ?? double.MaxValue : from;
        return value >= from && value <= to;
    }

    /// <summary>
    /// Facet values counted over the items that match every filter but the facet's own: one facet item a group
    /// (grouped facets) or a value (the rest: the filter screens read each item's first value).
    /// </summary>
    public static object FacetValues<T>(IEnumerable<T> items, FacetDef<T> def, IEnumerable<FacetDef<T>> defs, Dictionary<string, List<string>> filters, HttpRequest request)
    {
        var matching = items.Where(item => Matches(item, defs, filters, request, def.Key)).ToList();
        var groups = matching.GroupBy(item => def.Group?.Invoke(item) ?? def.Value(item) ?? "").OrderBy(group => group.Key);
        return new
        {
            totalResults = matching.Count,
            facetItems = groups.Select(group => new
            {
                key = group.Key,
                values = group.GroupBy(item => def.Value(item) ?? "").OrderBy(value => value.Key)
                    .Select(value => new { description = value.Key, count = value.Count() }),
            }),
        };
    }

    public static object RangeFacetValues<T>(IEnumerable<T> items, FacetDef<T> def, IEnumerable<FacetDef<T>> defs, Dictionary<string, List<string>> filters, HttpRequest request)
    {
        var numbers = items.Where(item => Matches(item, defs, filters, request, def.Key)).Select(def.Number!).Where(n => n.HasValue).Select(n => n!.Value).ToList();
        var steps = def.Steps!;
        return new
        {
            key = def.Key,
            totalResults = numbers.Count,
            availableOptions = steps.Select((from, i) => new
            {
                from,
                to = i + 1 < steps.Length ? steps[i + 1] : 0,
                count = numbers.Count(n => n >= from && (i + 1 >= steps.Length || n < steps[i + 1])),
                fromUnit = def.Unit,
                toUnit = def.Unit,
            }),
        };
    }

    public static object FacetList<T>(IEnumerable<FacetDef<T>> defs) => new { facetList = defs.Select(Facet) };

    public static object Facet<T>(FacetDef<T> def, int index) => new
    {
        label = def.Label,
        type = def.Type,
        key = def.Key,
        sortOptions = new[] { "Alphabetically", "Count" },
        defaultSortOption = "Alphabetically",
        pageScopes = new[] { new { scope = "BuyerSearch", index, label = def.Label } },
    };

    /// <summary>One page of the items (page and pageSize from the query) and a single absolute "next" link unless it is the last page.</summary>
    public static (List<T> Items, List<object> Links, int Pages) Page<T>(this HttpRequest request, IList<T> all, int defaultSize = 20)
    {
        var size = int.TryParse(request.Query("pageSize"), out var s) && s > 0 ? s : defaultSize;
        var page = int.TryParse(request.Query("page"), out var p) && p > 0 ? p : 1;
        var links = new List<object>();
        if (page * size < all.Count)
        {
            var query = QueryString.Create(request.Query.Where(pair => pair.Key != "page")
                .SelectMany(pair => pair.Value.Select(v => new KeyValuePair<string, string?>(pair.Key, v))).Append(new("page", $"{page + 1}")));
            links.Add(new { rel = "next", href = UriHelper.BuildAbsolute(request.Scheme, request.Host, request.PathBase, request.Path, query) });
        }
        return (all.Skip((page - 1) * size).Take(size).ToList(), links, (all.Count + size - 1) / size);
    }

    public static decimal Pounds(long pence) => pence / 100m;
}
