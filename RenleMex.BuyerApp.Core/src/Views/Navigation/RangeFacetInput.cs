/*
 * Maps a range facet's key to a RangeFacetType and passes the facet's label, key and search query
 * to its screen. The type, and from it the list of toggles, is worked out from Key each time it is
 * read.
 */
using System.Collections.Generic;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.ViewModels.Search;

namespace RenleMex.BuyerApp.Core.Views.Navigation
{
    public static class RangeFacetTypeFactory
    {
        public static RangeFacetType GetRangeFacetType(string key)
        {
            // Keys match whatever their case, so "Mileage" gives Mileage, while an unlisted key
            // such as "price" gives Unknown. A null key throws here.
            switch (key.ToLowerInvariant())
            {
                case "dateregistered":
                    return RangeFacetType.VehicleAge;
                case "mileage":
                    return RangeFacetType.Mileage;
                case "capcleanprice":
                    return RangeFacetType.Price;
                default:
                    return RangeFacetType.Unknown;
            }
        }
    }
    public class RangeFacetInput
    {
        internal RangeFacetInput()
        {
        }

        internal RangeFacetInput(Facet facet, SearchQuery searchQuery)
        {
            Name = facet.Label;
            Key = facet.Key;
            SearchQuery = searchQuery;
        }

        public SearchQuery SearchQuery { get; set; }
        public string Name { get; set; }
        public string Key { get; set; }
        /// <summary>
        /// Changing Key later also changes FacetType and RangeFacetToggles, since neither is
        /// stored.
        /// </summary>
        public RangeFacetType FacetType => RangeFacetTypeFactory.GetRangeFacetType(Key);
        public List<RangeFacetToggle> RangeFacetToggles => FacetType.GetRangeFacetToggles();
    }

    /// <summary>
    /// Describes one toggle for a range facet screen, with its display texts, query key and
    /// starting value.
    /// </summary>
    public class RangeFacetToggle
    {
        public string TitleText { get; set; }
        public string BottomLabelText { get; set; }
        public string QueryKey { get; set; }
        public bool DefaultValue { get; set; }
        public string DisplayValue { get; set; }
        public bool IsPartOfBq { get; set; }
    }
}
