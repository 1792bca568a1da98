// Stand-in for Java.Lang's boxed numbers and booleans and Java.Lang.Object's conversions from int and float and to int, float and string (see stubs/Android/README.md).
using Android.Runtime;

namespace Java.Lang
{
    public partial class Object
    {
        public static implicit operator Object(int value) => new Integer(value);

        public static implicit operator Object(float value) => new Float(value);

        /// <summary>A boxed number unboxes; another object (a stand-in's own boxed value) by its text.</summary>
        public static explicit operator int(Object value) => value is Number number ? number.IntValue() : int.Parse(value.ToString(), System.Globalization.CultureInfo.InvariantCulture);

        public static explicit operator float(Object value) => value is Number number ? number.FloatValue() : float.Parse(value.ToString(), System.Globalization.CultureInfo.InvariantCulture);

        public static explicit operator string(Object value) => value == null ? null : value is String text ? text.ToString() :
            throw new InvalidCastException($"Unable to convert instance of type '{value.GetType().FullName}' to type 'java.lang.String'.");
    }

    [Register("java/lang/Number", DoNotGenerateAcw = true)]
    public abstract partial class Number : Object
    {
        internal abstract double Value { get; }

        public int IntValue() => (int)Value;

        public float FloatValue() => (float)Value;

        /// <summary>
        /// Formats the value widened to double, so a Float of 0.1 gives "0.10000000149011612" and
        /// one of 1 gives "1", where Java gives "0.1" and "1.0".
        /// </summary>
        public override string ToString() => Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    [Register("java/lang/Integer", DoNotGenerateAcw = true)]
    public sealed partial class Integer : Number
    {
        readonly int value;

        public Integer(int value)
        {
            this.value = value;
        }

        internal override double Value => value;

        public override bool Equals(Object obj) => obj is Integer other && other.value == value;
    }

    [Register("java/lang/Float", DoNotGenerateAcw = true)]
    public sealed partial class Float : Number
    {
        readonly float value;

        public Float(float value)
        {
            this.value = value;
        }

        internal override double Value => value;

        /// <summary>
        /// Zero and negative zero compare equal here, unlike Java's Float.equals.
        /// </summary>
        public override bool Equals(Object obj) => obj is Float other && other.value.Equals(value);
    }

    public sealed partial class Boolean : Object
    {
        readonly bool _value;

        public Boolean(bool value)
        {
            _value = value;
        }

        public override string ToString() => _value ? "true" : "false";
    }
}
