/*
 * Wraps a count and the list of saved searches read from the "savedSearches" key.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RenleMex.BuyerApp.Api.Data.BuyerApi;

public class SavedSearches
{
    [JsonProperty("count")]
    public int Count { get; set; }

    [JsonProperty("savedSearches")]
    public IList<SavedSearch> Items { get; set; }
}
