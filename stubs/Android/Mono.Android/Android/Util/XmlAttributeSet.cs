// Stand-in for the attribute set of a layout element: its attributes, with their resource references resolved (see stubs/Android/README.md).
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using Android.Content.Res;

namespace Android.Util
{
    /// <summary>The attributes of one element of the app's layout or menu XML.</summary>
    sealed partial class XmlAttributeSet : Java.Lang.Object, IAttributeSet
    {
        public const string AndroidNamespace = "http://schemas.android.com/apk/res/android";

        readonly XElement _element;
        readonly List<XAttribute> _attributes;
        readonly string _file;

        public XmlAttributeSet(XElement element, string file)
        {
            _element = element;
            _file = file;
            _attributes = element.Attributes().Where(a => !a.IsNamespaceDeclaration).ToList();
        }

        public XElement Element => _element;

        public int AttributeCount => _attributes.Count;

        public string PositionDescription => $"{_file} line #{((IXmlLineInfo)_element).LineNumber}";

        public string GetAttributeName(int index) => _attributes[index].Name.LocalName;

        public string GetAttributeValue(int index) => _attributes[index].Value;

        public string GetAttributeValue(string namespaceURI, string name) =>
            (namespaceURI == null ? _attributes.FirstOrDefault(a => a.Name.LocalName == name) : _element.Attribute(XName.Get(name, namespaceURI)))?.Value;

        /// <summary>An android: attribute's value, or null.</summary>
        public string Android(string name) => GetAttributeValue(AndroidNamespace, name);

        /// <summary>The id that "@+id/name", "@id/name" or "@type/name" names in the app's R; 0 for none.</summary>
        public static int ResourceId(Resources resources, string value)
        {
            var reference = value == null ? null : Regex.Match(value, @"^@\+?(\w+)/([\w.]+)$");
            return reference?.Success == true ? resources.GetIdentifier(reference.Groups[2].Value, reference.Groups[1].Value, null) : 0;
        }

        /// <summary>A text: literal, or "@string/name" read from the app's strings.</summary>
        public static string Text(Resources resources, string value) =>
            value != null && value.StartsWith("@string/") ? resources.GetString(ResourceId(resources, value)) : value?.Replace("\\n", "\n").Replace("\\'", "'");

        /// <summary>A size in pixels: match_parent, wrap_content, "12dp"-like or "@dimen/name".</summary>
        public static int Dimension(Resources resources, string value, int defaultValue)
        {
            switch (value)
            {
                case null: return defaultValue;
                case "match_parent": case "fill_parent": return -1;
                case "wrap_content": return -2;
            }
            if (value.StartsWith("@dimen/"))
                return resources.GetDimensionPixelSize(ResourceId(resources, value));
            var match = Regex.Match(value, @"^(-?[\d.]+)\s*(dp|dip|sp|px)?$");
            if (!match.Success)
                return defaultValue;
            var number = float.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
            var density = match.Groups[2].Value == "px" || match.Groups[2].Value == "" ? 1 : match.Groups[2].Value == "sp" ? resources.DisplayMetrics.ScaledDensity : resources.DisplayMetrics.Density;
            return (int)Math.Round(number * density);
        }

        public static bool? Boolean(string value) => value == null ? null : value == "true";
    }
}
