/*
 * Carries either a search URL or a built search query to the search results screen, together with
 * analytics details and whether sort options are shown. Its properties are mapped to JSON names
 * through Json.NET attributes, so the input can be serialized. The setters are private, so the
 * values come only from the constructors or from deserialization.
 */
using System.Collections.Generic;
using RenleMex.BuyerApp.Core.ViewModels.Search;
using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Core.Views.Navigation
{
    public class SearchResultsInput
    {
        /// <summary>
        /// Default analytics screen name used by both constructors.
        /// </summary>
        private const string SearchScreen = "Search_results";

        internal SearchResultsInput()
        {
        }

        /// <summary>
        /// An analyticsScreenName passed as null explicitly stays null here, unlike in the
        /// query-based constructor.
        /// </summary>
        internal SearchResultsInput(string url, bool isSavedSearchUrl = false, string analyticsScreenName = SearchScreen, Dictionary<string, string> analyticsParameters = null, bool shouldDisplaySortOptions = true)
        {
            Url = url;
            IsSavedSearchUrl = isSavedSearchUrl;
            AnalyticsScreenName = analyticsScreenName;
            AnalyticsParameters = analyticsParameters;
            ShouldDisplaySortOptions = shouldDisplaySortOptions;
        }

        internal SearchResultsInput(int searchId, SearchQuery searchQuery, string analyticsScreenName = SearchScreen, Dictionary<string, string> analyticsParameters = null, bool shouldDisplaySortOptions = true)
        {
            SearchQuery = searchQuery;
            // A null screen name is replaced by the default, so this path always has a screen
            // name.
            AnalyticsScreenName = analyticsScreenName ?? SearchScreen;
            AnalyticsParameters = analyticsParameters;
            ShouldDisplaySortOptions = shouldDisplaySortOptions;
        }

        [JsonProperty("searchQuery")]
        public SearchQuery SearchQuery { get; private set; }

        [JsonProperty("url")]
        public string Url { get; private set; }

        [JsonProperty("isSavedSearchUrl")]
        public bool IsSavedSearchUrl { get; private set; }

        [JsonProperty("analyticsScreenName")]
        public string AnalyticsScreenName { get; private set; }

        /// <summary>
        /// Serialized under the key "saleInformation", not the property name, so saved data must
        /// use that key.
        /// </summary>
        [JsonProperty("saleInformation")]
        public Dictionary<string, string> AnalyticsParameters { get; private set; }

        [JsonProperty("shouldDisplaySortOptions")]
        public bool ShouldDisplaySortOptions { get; private set; }

        /// <summary>
        /// False for both a null and an empty URL, which is the case for inputs built from a search
        /// query.
        /// </summary>
        public bool HasUrl => !string.IsNullOrEmpty(Url);
    }
}
