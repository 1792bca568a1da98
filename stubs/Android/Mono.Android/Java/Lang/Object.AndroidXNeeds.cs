// Stand-in members the AndroidX stand-in needs until the owning area lands them (see stubs/Android/README.md).
namespace Java.Lang
{
    public partial class Object
    {
        // As in Android for .NET: a string passes where a Java object is taken (ActivityResultLauncher.Launch(permission)).
        public static implicit operator Object(string value) => value == null ? null : new String(value);
    }
}
