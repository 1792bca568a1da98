namespace RenleMex.BuyerApp.Core.Extensions
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// The dictionary extensions.
    /// </summary>
    public static class DictionaryExtensions
    {
        /// <summary>
        /// Removes null and empty entries in an dictionary.
        /// </summary>
        /// <param name="dictionary">The <see cref="Dictionary{TKey, TValue}"/> to filter.</param>
        /// <returns>The filtered <see cref="Dictionary{TKey, TValue}"/>.</returns>
        public static Dictionary<string, string> FilterNullsAndEmpty(this Dictionary<string, string> dictionary)
        {
            // Only the value is checked: keys with null or empty values are dropped, and
            // whitespace-only values are kept. A null dictionary throws.
            return dictionary.Where(pair => !string.IsNullOrEmpty(pair.Value)).ToDictionary(
                pair => pair.Key,
                pair => pair.Value);
        }
    }
}
