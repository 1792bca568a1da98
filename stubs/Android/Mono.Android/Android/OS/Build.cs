// Stand-in for Android.OS.Build: the stand-in device's make and Android version (see stubs/Android/README.md).
namespace Android.OS
{
    public static partial class Build
    {
        public static string Manufacturer => "StandIn";

        public static string Model => "StandIn Device";

        public static partial class VERSION
        {
            public static string Release => "14";

            public static BuildVersionCodes SdkInt => BuildVersionCodes.UpsideDownCake;
        }
    }

    public enum BuildVersionCodes
    {
        R = 30,
        Tiramisu = 33,
        UpsideDownCake = 34,
    }
}
