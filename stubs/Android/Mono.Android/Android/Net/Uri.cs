// Stand-in for Android.Net.Uri: an RFC 3986 reference split into its parts (see stubs/Android/README.md).
using System.Text.RegularExpressions;

namespace Android.Net
{
    public partial class Uri : Java.Lang.Object
    {
        static readonly Regex Parts = new Regex(@"^(?:([^:/?#]+):)?(?://([^/?#]*))?([^?#]*)(?:\?([^#]*))?(?:#(.*))?$");

        readonly string _text;

        Uri(string text)
        {
            _text = text;
            var match = Parts.Match(text);
            Scheme = match.Groups[1].Success ? match.Groups[1].Value : null;
            EncodedAuthority = match.Groups[2].Success ? match.Groups[2].Value : null;
            // Opaque references such as mailto:a@b put their scheme-specific part in the path
            // here, while Android gives them a null path.
            EncodedPath = match.Groups[3].Value;
            EncodedQuery = match.Groups[4].Success ? match.Groups[4].Value : null;
            EncodedFragment = match.Groups[5].Success ? match.Groups[5].Value : null;
        }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public static Uri FromParts(string scheme, string ssp, string fragment) => new Uri(scheme + ":" + System.Uri.EscapeDataString(ssp) + (fragment != null ? "#" + System.Uri.EscapeDataString(fragment) : ""));

        public string Scheme { get; }

        public string EncodedAuthority { get; }

        public string Host => EncodedAuthority == null ? null : Regex.Replace(EncodedAuthority, @"^.*@|:\d*$", "");

        public int Port => EncodedAuthority != null && Regex.Match(EncodedAuthority, @":(\d+)$") is { Success: true } m ? int.Parse(m.Groups[1].Value) : -1;

        public string EncodedPath { get; }

        public string Path => Decode(EncodedPath);

        public string EncodedQuery { get; }

        public string EncodedFragment { get; }

        public Builder BuildUpon() => new Builder { _scheme = Scheme, _authority = EncodedAuthority, _path = EncodedPath, _query = EncodedQuery, _fragment = EncodedFragment };

        public override string ToString() => _text;

        public override bool Equals(object obj) => obj is Uri other && other._text == _text;

        public override int GetHashCode() => _text.GetHashCode();

        static string Decode(string s) => s == null ? null : System.Uri.UnescapeDataString(s);

        public sealed partial class Builder : Java.Lang.Object
        {
            internal string _scheme, _authority, _path, _query, _fragment;

            public Builder AppendQueryParameter(string key, string value)
            {
                var pair = System.Uri.EscapeDataString(key) + "=" + System.Uri.EscapeDataString(value ?? "");
                _query = string.IsNullOrEmpty(_query) ? pair : _query + "&" + pair;
                return this;
            }

            public Uri Build() => Parse((_scheme != null ? _scheme + ":" : "") + (_authority != null ? "//" + _authority : "") + _path + (_query != null ? "?" + _query : "") + (_fragment != null ? "#" + _fragment : ""));

            public override string ToString() => Build().ToString();
        }
    }
}
