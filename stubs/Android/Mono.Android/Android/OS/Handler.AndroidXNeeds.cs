// Stand-in members the AndroidX stand-in needs until the owning area lands them (see stubs/Android/README.md).
namespace Android.OS
{
    public partial class Handler : Java.Lang.Object
    {
        public Handler(Looper looper) { }
        public bool Post(Action action) => true;
        public bool PostDelayed(Action action, long delayMillis) => true;
    }

    public sealed partial class Looper : Java.Lang.Object
    {
        public static Looper MainLooper => null;
    }

    public sealed partial class Bundle
    {
        public void PutString(string key, string value) { }
    }
}
