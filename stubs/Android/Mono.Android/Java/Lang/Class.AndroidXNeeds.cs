// Stand-in members the AndroidX stand-in needs until the owning area lands them (see stubs/Android/README.md).
namespace Java.Lang
{
    public sealed partial class Class
    {
        public string Name => Type.FullName;

        public Object NewInstance() => (Object)Activator.CreateInstance(Type, true);
    }

    public sealed partial class Boolean : Object
    {
        readonly bool _value;

        public Boolean(bool value)
        {
            _value = value;
        }

        public bool BooleanValue() => _value;

        public override string ToString() => _value ? "true" : "false";
    }
}
