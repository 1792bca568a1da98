// Stand-in for Android.Util.DisplayMetrics: the stand-in screen's density (see stubs/Android/README.md).
namespace Android.Util
{
    public partial class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; } = 1;

        public float ScaledDensity { get; set; } = 1;

        public float Xdpi { get; set; } = 160;
    }
}
