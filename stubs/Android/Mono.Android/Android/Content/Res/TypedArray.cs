// Stand-in for Android.Content.Res.TypedArray: reads the app's styleable attributes from an attribute set (see stubs/Android/README.md).
using System.Globalization;
using Android.Util;

namespace Android.Content.Res
{
    public partial class TypedArray : Java.Lang.Object
    {
        readonly Resources _resources;
        readonly string[] _values;

        /// <summary>Index i holds the value the set gives the attribute attrs[i] names (an app attribute, by its name).</summary>
        internal TypedArray(Resources resources, IAttributeSet set, int[] attrs)
        {
            _resources = resources;
            _values = attrs.Select(attr => set == null ? null : Value(set, resources.GetResourceEntryName(attr))).ToArray();
        }

        static string Value(IAttributeSet set, string name)
        {
            for (var i = 0; i < set.AttributeCount; i++)
                if (set.GetAttributeName(i) == name)
                    return set.GetAttributeValue(i);
            return null;
        }

        public bool HasValue(int index) => _values[index] != null;

        public int GetInt(int index, int defValue)
        {
            var value = _values[index];
            if (value == null)
                return defValue;
            if (value.StartsWith("@integer/"))
                return _resources.GetInteger(XmlAttributeSet.ResourceId(_resources, value));
            return value.StartsWith("0x") ? int.Parse(value.Substring(2), NumberStyles.HexNumber) : int.Parse(value, CultureInfo.InvariantCulture);
        }

        public int GetDimensionPixelSize(int index, int defValue) => XmlAttributeSet.Dimension(_resources, _values[index], defValue);

        public int GetResourceId(int index, int defValue) => _values[index] == null ? defValue : XmlAttributeSet.ResourceId(_resources, _values[index]) is var id && id != 0 ? id : defValue;

        /// <summary>
        /// Does nothing here; on Android a second recycle throws.
        /// </summary>
        public void Recycle()
        {
        }
    }

    public partial class Resources
    {
        public sealed partial class Theme
        {
            /// <summary>
            /// defStyleAttr, defStyleRes and the theme are ignored here, so only the set's own
            /// values are seen; Android falls back to theme and style defaults.
            /// </summary>
            public TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs, int defStyleAttr, int defStyleRes) => new TypedArray(Resources.App, set, attrs);
        }
    }
}
