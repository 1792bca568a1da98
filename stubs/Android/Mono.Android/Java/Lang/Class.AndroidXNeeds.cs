// Stand-in members the AndroidX stand-in needs until the owning area lands them (see stubs/Android/README.md).
namespace Java.Lang
{
    public sealed partial class Class : Object
    {
        Type _type;
        public static Class FromType(Type type) => new Class { _type = type };
        public string Name => _type.FullName;
        public Object NewInstance() => (Object)Activator.CreateInstance(_type, true);
    }

    public sealed partial class Boolean : Object
    {
        public Boolean(bool value) { }
    }

    public partial interface ICharSequence : Android.Runtime.IJavaObject
    {
    }

    public sealed partial class String : Object, ICharSequence
    {
        public String(string value) { }
    }
}
