// Stand-in for Android.Graphics.Color: an ARGB colour value (see stubs/Android/README.md).
using System.Globalization;

namespace Android.Graphics
{
    public partial struct Color : IEquatable<Color>
    {
        readonly int _argb;

        public Color(int argb)
        {
            _argb = argb;
        }

        public Color(int r, int g, int b, int a)
        {
            _argb = ((a & 0xff) << 24) | ((r & 0xff) << 16) | ((g & 0xff) << 8) | (b & 0xff);
        }

        public byte A => (byte)(_argb >> 24);

        public byte R => (byte)(_argb >> 16);

        public byte G => (byte)(_argb >> 8);

        public byte B => (byte)_argb;

        public static implicit operator int(Color color) => color._argb;

        public bool Equals(Color other) => _argb == other._argb;

        public override bool Equals(object obj) => obj is Color other && Equals(other);

        public override int GetHashCode() => _argb;

        public override string ToString() => $"#{(uint)_argb:X8}";

        /// <summary>Parses #RRGGBB, #AARRGGBB, black, white or transparent.</summary>
        public static Color ParseColor(string colorString)
        {
            if (colorString.StartsWith("#"))
            {
                var hex = colorString.Substring(1);
                var value = uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                if (hex.Length == 6)
                    value |= 0xff000000;
                else if (hex.Length != 8)
                    throw new ArgumentException("Unknown color");
                return new Color(unchecked((int)value));
            }
            // Only these three names are known here; Android also accepts names such as red, blue
            // or gray, which throw ArgumentException here.
            return colorString.ToLowerInvariant() switch
            {
                "black" => Black,
                "white" => White,
                "transparent" => Transparent,
                _ => throw new ArgumentException("Unknown color"),
            };
        }

        public static Color Transparent => new Color(0);

        public static Color Black => new Color(unchecked((int)0xff000000));

        public static Color White => new Color(unchecked((int)0xffffffff));
    }
}
