using System.Collections.Generic;
using System.Collections.Specialized;

namespace RenleMex.BuyerApp.Api.Extensions
{
    /// <summary>
    /// Adds facet filters to a query built with HttpUtility.ParseQueryString.
    /// </summary>
    public static class NameValueCollectionExtensions
    {
        /// <summary>
        /// Each value becomes its own parameter under the facet key, so {"Make": ["Ford", "BMW"]}
        /// gives "Make=Ford&amp;Make=BMW". Values already on the query under that key are replaced.
        /// A null dictionary adds nothing.
        /// </summary>
        public static void AddFilterQuery<TValues>(this NameValueCollection query, IEnumerable<KeyValuePair<string, TValues>> filterQuery)
            where TValues : IEnumerable<string>
        {
            if (filterQuery == null)
            {
                return;
            }

            foreach (var filter in filterQuery)
            {
                query.Remove(filter.Key);
                if (filter.Value == null)
                {
                    continue;
                }

                foreach (var value in filter.Value)
                {
                    query.Add(filter.Key, value);
                }
            }
        }

        /// <summary>
        /// Sets one parameter per entry, replacing any value already on the query under that key,
        /// as with "sort", "q" or "pageSize". A null dictionary adds nothing.
        /// </summary>
        public static void AddAdditionalQuery(this NameValueCollection query, IEnumerable<KeyValuePair<string, string>> additionalQuery)
        {
            if (additionalQuery == null)
            {
                return;
            }

            foreach (var parameter in additionalQuery)
            {
                query[parameter.Key] = parameter.Value;
            }
        }
    }
}
