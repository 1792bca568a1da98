// Stand-in for Android.Util.TypedValue and ComplexUnitType: unit conversions (see stubs/Android/README.md).
namespace Android.Util
{
    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2,
        Pt = 3,
        In = 4,
        Mm = 5,
    }
}
