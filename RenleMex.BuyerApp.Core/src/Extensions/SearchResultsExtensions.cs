/*
 * Next-page paging for search results. HasNextPageLink should guard GetNextPageLink, whose Single
 * call throws when no link, or more than one link, has Rel "next".
 */
using RenleMex.ApiClient.Data;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using System.Linq;

namespace RenleMex.BuyerApp.Core.Extensions
{
    public static class SearchResultsExtensions
    {
        public static bool HasNextPageLink(this SearchResults searchResults) => searchResults.Links.Any(link => link.Rel.ToLowerInvariant() == "next");

        public static Link GetNextPageLink(this SearchResults searchResults) => searchResults.Links.Single(link => link.Rel.ToLowerInvariant() == "next");
    }
}
