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

        public Color(byte r, byte g, byte b) : this(r, g, b, (byte)255)
        {
        }

        public Color(byte r, byte g, byte b, byte a)
        {
            _argb = (a << 24) | (r << 16) | (g << 8) | b;
        }

        public Color(int r, int g, int b) : this((byte)r, (byte)g, (byte)b)
        {
        }

        public Color(int r, int g, int b, int a) : this((byte)r, (byte)g, (byte)b, (byte)a)
        {
        }

        public byte A => (byte)(_argb >> 24);

        public byte R => (byte)(_argb >> 16);

        public byte G => (byte)(_argb >> 8);

        public byte B => (byte)_argb;

        public int ToArgb() => _argb;

        public static implicit operator int(Color color) => color._argb;

        public static bool operator ==(Color left, Color right) => left._argb == right._argb;

        public static bool operator !=(Color left, Color right) => left._argb != right._argb;

        public bool Equals(Color other) => _argb == other._argb;

        public override bool Equals(object obj) => obj is Color other && Equals(other);

        public override int GetHashCode() => _argb;

        public override string ToString() => $"#{(uint)_argb:X8}";

        public static Color Argb(int alpha, int red, int green, int blue) => new Color(red, green, blue, alpha);

        public static Color Rgb(int red, int green, int blue) => new Color(red, green, blue);

        public static int GetAlphaComponent(int color) => (color >> 24) & 0xff;

        public static int GetRedComponent(int color) => (color >> 16) & 0xff;

        public static int GetGreenComponent(int color) => (color >> 8) & 0xff;

        public static int GetBlueComponent(int color) => color & 0xff;

        /// <summary>Parses #RRGGBB, #AARRGGBB or a colour name.</summary>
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
            return colorString.ToLowerInvariant() switch
            {
                "black" => Black,
                "white" => White,
                "transparent" => Transparent,
                "red" => Red,
                "green" => Green,
                "blue" => Blue,
                "gray" or "grey" => Gray,
                _ => throw new ArgumentException("Unknown color"),
            };
        }

        public static Color Transparent => new Color(0);

        public static Color Black => new Color(unchecked((int)0xff000000));

        public static Color White => new Color(unchecked((int)0xffffffff));

        public static Color Red => new Color(unchecked((int)0xffff0000));

        public static Color Green => new Color(unchecked((int)0xff00ff00));

        public static Color Blue => new Color(unchecked((int)0xff0000ff));

        public static Color Gray => new Color(unchecked((int)0xff888888));

        public static Color LightGray => new Color(unchecked((int)0xffcccccc));

        public static Color DarkGray => new Color(unchecked((int)0xff444444));
    }
}
