/*
 * Helpers for an ordinal, culture-independent substring position (-1 when absent) and for wrapping
 * a string as a Java string.
 */
using System;
using Java.Lang;

namespace RenleMex.BuyerApp.Droid.Extensions
{
    public static class StringExtensions
    {
        public static int PositionOf(this string source, string substring) => source.IndexOf(substring, StringComparison.Ordinal);

        public static Java.Lang.String ToJavaString(this string self) => new(self);
    }
}
