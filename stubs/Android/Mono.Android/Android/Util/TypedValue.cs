// Stand-in for Android.Util.TypedValue and ComplexUnitType: unit conversions (see stubs/Android/README.md).
namespace Android.Util
{
    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2,
    }

    public static partial class TypedValue
    {
        /// <summary>The value in pixels for the screen's metrics.</summary>
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) => unit switch
        {
            ComplexUnitType.Dip => value * metrics.Density,
            ComplexUnitType.Sp => value * metrics.ScaledDensity,
            _ => value,
        };
    }
}
