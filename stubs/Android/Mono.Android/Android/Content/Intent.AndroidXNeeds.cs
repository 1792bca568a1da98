// Stand-in members the AndroidX stand-in needs until the owning area lands them (see stubs/Android/README.md).
namespace Android.Content
{
    public partial class Intent
    {
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";

        public Intent PutExtra(string name, string[] value) => Put(b => b.PutStringArray(name, value));
    }
}
