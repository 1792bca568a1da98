namespace RenleMex.BuyerApp.Core.Extensions
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// The dictionary extensions.
    /// </summary>
    public static class IReadOnlyDictionaryExtensions
    {
        /// <summary>
        /// Converts this object's members to a <c>Dictionary</c>.
        /// </summary>
        /// <param name="iefDictionary">The object to be converted.</param>
        /// <typeparam name="TKey">The type of the key.</typeparam>
        /// <typeparam name="TValue">The type of the value.</typeparam>
        /// <returns>The converted dictionary.</returns>
        public static Dictionary<TKey, TValue> ToDictionary<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> iefDictionary)
        {
           // The lambdas make this call resolve to the LINQ Enumerable.ToDictionary, not to this
           // method, so it does not recurse. Duplicate keys cannot occur because the source is a
           // dictionary.
           return iefDictionary.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
        }
    }
}
