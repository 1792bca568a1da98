// Stand-in for Android.Resource: the framework resource ids the app names (see stubs/Android/README.md).
namespace Android
{
    public static partial class Resource
    {
        public static partial class Attribute
        {
            public const int StateActivated = 16843518;
        }

        public static partial class Integer
        {
            public const int ConfigShortAnimTime = 17694720;
        }
    }
}
