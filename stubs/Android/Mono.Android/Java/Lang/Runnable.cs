// Stand-in for Java.Lang.IRunnable, Runnable, Class and Enum (see stubs/Android/README.md).
using Android.Runtime;

namespace Java.Lang
{
    [Register("java/lang/Runnable", "", "Java.Lang.IRunnableInvoker")]
    public partial interface IRunnable : IJavaObject
    {
        void Run();
    }

    public sealed partial class Runnable : Object, IRunnable
    {
        readonly Action handler;

        public Runnable(Action handler)
        {
            this.handler = handler;
        }

        public void Run() => handler?.Invoke();
    }

    [Register("java/lang/Class", DoNotGenerateAcw = true)]
    public sealed partial class Class : Object
    {
        Class(Type type)
        {
            Type = type;
        }

        internal Type Type { get; }

        /// <summary>
        /// Gives the .NET type's full name, where Android gives the Java class name.
        /// </summary>
        public string Name => Type.FullName;

        public static Class FromType(Type type) => new Class(type);

        public Object NewInstance() => (Object)Activator.CreateInstance(Type, true);
    }

    [Register("java/lang/Enum", DoNotGenerateAcw = true)]
    public abstract partial class Enum : Object
    {
        protected Enum(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
