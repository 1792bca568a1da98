// Stand-in for Java.Util.Locale of Android for .NET: the device's locale (see stubs/Android/README.md).
using System.Globalization;

namespace Java.Util
{
    /// <summary>The device's locale is the host's culture.</summary>
    public sealed partial class Locale : Java.Lang.Object
    {
        public Locale(string language, string country)
        {
            // Kept as given, unlike Java, which lowercases the language, uppercases the country
            // and throws on null.
            Language = language ?? "";
            Country = country ?? "";
        }

        public static Locale Default { get; } = FromCulture(CultureInfo.CurrentUICulture);

        public string Language { get; }

        public string Country { get; }

        public string ToLanguageTag() => string.IsNullOrEmpty(Country) ? Language : $"{Language}-{Country}";

        public override string ToString() => string.IsNullOrEmpty(Country) ? Language : $"{Language}_{Country}";

        private static Locale FromCulture(CultureInfo culture)
        {
            var parts = culture.Name.Split('-');
            return new Locale(parts[0], parts.Length > 1 ? parts[parts.Length - 1] : "");
        }
    }
}
