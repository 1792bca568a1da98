namespace RenleMex.BuyerApp.Core.Extensions
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Extensions methods for IEnumerable.
    /// </summary>
    public static class IEnumerableExtensions
    {
        /// <summary>
        /// Returns the zero-based index of the first occurrence of <paramref name="item"/> in <paramref name="source"/>.
        /// </summary>
        /// <typeparam name="TElement">The type of the elements of <paramref name="source"/>.</typeparam>
        /// <param name="source">A sequence in which to locate a value.</param>
        /// <param name="item">A predicate to determine whether an element is the correct item.</param>
        /// <returns>The index of the element if found; otherwise -1.</returns>
        public static int IndexOf<TElement>(this IEnumerable<TElement> source, Predicate<TElement> item)
        {
            // The index counts every element visited, whether or not it matches, so it is the
            // position in the sequence order.
            var i = 0;
            foreach (var value in source)
            {
                // The source is read only up to the first match. On an empty sequence, or when
                // nothing matches, the result is -1.
                if (item.Invoke(value))
                {
                    return i;
                }

                i++;
            }

            return -1;
        }

        /// <summary>
        /// Concatenates the members of a<see cref="string"/>, using the specified separator between each member.
        /// </summary>
        /// <param name="strings">A collection that contains the strings to concatenate.</param>
        /// <param name="delimiter">The string to use as a separator.</param>
        /// <returns>A string that concatenated the members of Items delimited by the delimiter.</returns>
        public static string JoinString(this IEnumerable<string> strings, string delimiter)
        {
            // Null members are joined as empty strings. A null delimiter is treated as empty.
            return string.Join(delimiter, strings);
        }
    }
}
