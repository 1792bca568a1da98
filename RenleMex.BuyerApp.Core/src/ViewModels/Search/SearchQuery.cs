/*
 * Holds one search's state: free text, sort key, filter values per facet and extra query
 * parameters per facet. The update methods add, replace or remove the entries for one facet.
 * AdditionalQuery flattens the extra parameters, sort and free text into a new dictionary on each
 * read. Clone passes both dictionaries through the private setters' ToDictionary.
 */
using System.Collections.Generic;
using System.Linq;
using RenleMex.BuyerApp.Core.Data;
using RenleMex.BuyerApp.Core.Extensions;

namespace RenleMex.BuyerApp.Core.ViewModels.Search
{
    public class SearchQuery
    {
        /// <summary>
        /// Counts distinct facet names that have at least one entry in either dictionary, so a
        /// facet present in both counts once; for example "color" in both plus "size" in filters
        /// only gives 2.
        /// </summary>
        public int NumberOfSelectedFilters =>
            _filterQuery.Keys.Where(key => _filterQuery[key].Any()).Union(_facetSpecificAdditionalQuery.Keys.Where(key => _facetSpecificAdditionalQuery[key].Any())).Count();
        public IReadOnlyDictionary<string, IReadOnlyList<string>> FilterQuery
        {
            get => _filterQuery;
            private set => _filterQuery = value.ToDictionary();
        }

        public IReadOnlyDictionary<string, IReadOnlyDictionary<string, string>> RawFacetSpecificAdditionalQuery
        {
            get => _facetSpecificAdditionalQuery;
            private set => _facetSpecificAdditionalQuery = value.ToDictionary();
        }

        public string SortOptionKey { get; set; }
        public string FreeTextQuery { get; set; }

        public bool HasValue => NumberOfSelectedFilters > 0 || !string.IsNullOrEmpty(FreeTextQuery);

        public IReadOnlyDictionary<string, string> AdditionalQuery
        {
            get
            {
                // Merges every facet's extra parameters into one dictionary; ToDictionary throws
                // if two facets supply the same parameter key.
                var extraQueryValues = RawFacetSpecificAdditionalQuery.Values.SelectMany(dictionary => dictionary)
                    .ToDictionary(pair => pair.Key, pair => pair.Value);
                if (!string.IsNullOrEmpty(SortOptionKey))
                {
                    // "sort" and "q" are set after the merge, so they overwrite any facet
                    // parameter with the same key.
                    extraQueryValues["sort"] = SortOptionKey;
                }

                if (!string.IsNullOrEmpty(FreeTextQuery))
                {
                    extraQueryValues["q"] = FreeTextQuery;
                }

                return extraQueryValues;
            }
        }

        private Dictionary<string, IReadOnlyList<string>> _filterQuery = new Dictionary<string, IReadOnlyList<string>>();
        private Dictionary<string, IReadOnlyDictionary<string, string>> _facetSpecificAdditionalQuery = new Dictionary<string, IReadOnlyDictionary<string, string>>();

        public SearchQuery Clone()
        {
            return new SearchQuery
            {
                FilterQuery = FilterQuery,
                RawFacetSpecificAdditionalQuery = RawFacetSpecificAdditionalQuery,
                SortOptionKey = SortOptionKey,
                FreeTextQuery = FreeTextQuery
            };
        }

        public void ClearAll()
        {
            // Sort key and free text are left as they are.
            _filterQuery.Clear();
            _facetSpecificAdditionalQuery.Clear();
        }

        public void UpdateFilterQuery(string facetName, IReadOnlyList<string> key)
        {
            // An empty list removes the facet, so it stops counting toward
            // NumberOfSelectedFilters.
            if (key.Any())
            {
                _filterQuery[facetName] = key;
            }
            else
            {
                _filterQuery.Remove(facetName);
            }
        }

        public void UpdateAdditionalQuery(string facetName, IList<AdditionalQuery> additionalQuery)
        {
            var resultDictionary = new Dictionary<string, string>();

            foreach (var query in additionalQuery)
            {
                // Entries flagged IsInBq are written to the filters under their own key, not the
                // facet name: a value replaces that filter and a null removes it. All other
                // entries gather into this facet's extra parameters, with null values dropped.
                if (query.IsInBq)
                {
                    if (query.Value != null)
                    {
                        _filterQuery[query.Key] = new List<string>() { query.Value };
                    }
                    else
                    {
                        _filterQuery.Remove(query.Key);
                    }
                }
                else if (query.Value != null)
                {
                    resultDictionary[query.Key] = query.Value;
                }
            }

            // Replaces the facet's whole earlier set, so parameters missing from this call are
            // gone; an empty result is stored but does not count as a selected filter.
            _facetSpecificAdditionalQuery[facetName] = resultDictionary;
        }

        public void UpdateWithKeys(IReadOnlyList<string> keys)
        {
            // Drops from both dictionaries every facet name not in keys; with entries for "a" and
            // "b" and keys ["a"], only "b" is removed.
            var keysToRemove = _filterQuery.Keys.Union(_facetSpecificAdditionalQuery.Keys).Except(keys).ToList();
            foreach (var key in keysToRemove)
            {
                _filterQuery.Remove(key);
                _facetSpecificAdditionalQuery.Remove(key);
            }
        }
    }
}
