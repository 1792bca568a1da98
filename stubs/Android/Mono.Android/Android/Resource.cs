// Stand-in for Android.Resource: the framework resource ids the app names (see stubs/Android/README.md).
namespace Android
{
    public sealed partial class Resource
    {
        public sealed partial class Attribute
        {
            public const int StateActivated = 16843518;
        }

        public sealed partial class Integer
        {
            public const int ConfigShortAnimTime = 17694720;
        }
    }
}
