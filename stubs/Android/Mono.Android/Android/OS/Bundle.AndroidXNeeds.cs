// Stand-in members the AndroidX stand-in needs until the owning area lands them (see stubs/Android/README.md).
namespace Android.OS
{
    public sealed partial class Bundle
    {
        public void PutStringArray(string key, string[] value) => _values[key] = value;
    }
}
