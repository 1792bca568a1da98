/*
 * Builds the input for a multi-select facet screen from a facet and the current search query,
 * keeping only the sort choices the screen understands.
 */
using System.Collections.Generic;
using System.Linq;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.ViewModels.Search;

namespace RenleMex.BuyerApp.Core.Views.Navigation
{
    public class MultiSelectFacetInput
    {
        internal MultiSelectFacetInput()
        {
        }

        internal MultiSelectFacetInput(Facet facet, SearchQuery searchQuery, bool isGrouped, string screenType)
        {
            Name = facet.Label;
            Key = facet.Key;
            SearchQuery = searchQuery;
            IsGrouped = isGrouped;
            ScreenType = screenType;
            // The match against the known options ignores case, but the kept strings keep the
            // facet's casing, e.g. "Alphabetically" stays as is.
            var sortOptions = facet.SortOptions.Where(option => KnownSortOptions.Contains(option.ToLowerInvariant())).ToList();
            // Fewer than two known options leaves no choice to offer, so the list is emptied.
            // ["Count", "Price"] filters to ["Count"] and then becomes empty, while ["count",
            // "alphabetically"] is kept. DefaultSortOption is copied without this filter, and
            // HasAlphabeticalGrouping stays false unless a caller sets it.
            sortOptions = sortOptions.Count() > 1? sortOptions.ToList() : new List<string>();
            SortOptions = sortOptions;
            DefaultSortOption = facet.DefaultSortOption;
        }

        public SearchQuery SearchQuery { get; set; }
        public string Name { get; set; }
        public string ScreenType { get; set; }
        public string Key { get; set; }
        public bool IsGrouped { get; set; }
        public bool HasAlphabeticalGrouping { get; set; }
        public string DefaultSortOption { get; set; }
        public List<string> SortOptions { get; set; }

        private static readonly string[] KnownSortOptions = { "alphabetically", "count" };
    }
}
