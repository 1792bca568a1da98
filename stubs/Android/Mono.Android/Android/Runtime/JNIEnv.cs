// Stand-in for Android for .NET's JNIEnv and JNINativeWrapper: handles map back to the objects they stand for.
using System.Reflection;
using System.Runtime.InteropServices;
using Java.Interop;

namespace Android.Runtime
{
    public static partial class JNIEnv
    {
        public static IntPtr NewString(string text) => JniHandles.NewLocal(text);

        public static string GetString(IntPtr value, JniHandleOwnership transfer)
        {
            var text = JniHandles.Get(value)?.ToString();
            if (transfer == JniHandleOwnership.TransferLocalRef)
                DeleteLocalRef(value);
            return text;
        }

        public static void DeleteLocalRef(IntPtr handle) => JniHandles.DeleteLocal(handle);

        /// <summary>
        /// Returns the handle unchanged and DeleteGlobalRef does nothing, where JNI makes a
        /// separate global reference that stays valid after the local one is deleted.
        /// </summary>
        public static IntPtr NewGlobalRef(IntPtr handle) => handle;

        public static void DeleteGlobalRef(IntPtr handle)
        {
        }

        public static IntPtr ToLocalJniHandle(IJavaObject value) => value == null ? IntPtr.Zero : value.Handle;

        public static IntPtr GetObjectClass(IntPtr handle) => JniType.Of(ClassName(JniHandles.Get(handle).GetType())).PeerReference.Handle;

        public static string GetClassNameFromInstance(IntPtr handle) => ClassName(JniHandles.Get(handle).GetType()).Replace('/', '.');

        public static bool IsInstanceOf(IntPtr handle, IntPtr klass)
        {
            var name = ((JniType)JniHandles.Get(klass)).Name;
            var type = JniHandles.Get(handle).GetType();
            return type.GetInterfaces().Append(type).Concat(Bases(type)).Any(t => t.GetCustomAttribute<RegisterAttribute>(false)?.Name == name);
        }

        public static IntPtr GetMethodID(IntPtr kls, string name, string signature) => JniHandles.NewLocal($"{((JniType)JniHandles.Get(kls)).Name}.{name}.{signature}");

        public static unsafe void CallVoidMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) =>
            throw new NotSupportedException($"The Android stand-in does not run the Java method {JniHandles.Get(jmethod)}.");

        public static Array GetArray(IntPtr array_ptr, JniHandleOwnership transfer, Type element_type)
        {
            var array = (Array)JniHandles.Get(array_ptr);
            if (transfer == JniHandleOwnership.TransferLocalRef)
                DeleteLocalRef(array_ptr);
            return array;
        }

        static IEnumerable<Type> Bases(Type type)
        {
            for (var t = type.BaseType; t != null; t = t.BaseType)
                yield return t;
        }

        static string ClassName(Type type) => Bases(type).Prepend(type).Select(t => t.GetCustomAttribute<RegisterAttribute>(false)?.Name).FirstOrDefault(n => n != null) ?? "java/lang/Object";
    }

    public static partial class JNINativeWrapper
    {
        /// <summary>
        /// Returns the delegate as is; Android wraps it so exceptions from managed callbacks are
        /// caught and passed to Java.
        /// </summary>
        public static Delegate CreateDelegate(Delegate dlg) => dlg;
    }

    [StructLayout(LayoutKind.Explicit)]
    public partial struct JValue
    {
        [FieldOffset(0)] int i;
        [FieldOffset(0)] IntPtr l;

        public JValue(int value) : this() => i = value;

        public JValue(IJavaObject value) : this() => l = value == null ? IntPtr.Zero : value.Handle;
    }

    public static partial class JavaList<T>
    {
        public static IntPtr ToLocalJniHandle(IList<T> items) => JniHandles.NewLocal(items);
    }

    public static partial class JavaDictionary<K, V>
    {
        public static IntPtr ToLocalJniHandle(IDictionary<K, V> dictionary) => JniHandles.NewLocal(dictionary);
    }

    public partial class XAPeerMembers : JniPeerMembers
    {
        public XAPeerMembers(string jniPeerTypeName, Type managedPeerType) : base(jniPeerTypeName, managedPeerType)
        {
        }
    }

    public static partial class Extensions
    {
        /// <summary>
        /// Only a managed cast here; Android's JavaCast also checks the Java object's type and can
        /// return a new wrapper for it.
        /// </summary>
        public static TResult JavaCast<TResult>(this IJavaObject instance) where TResult : class, IJavaObject =>
            instance == null ? null : instance as TResult ?? throw new InvalidCastException($"Unable to convert instance of type '{instance.GetType().FullName}' to type '{typeof(TResult).FullName}'.");
    }
}
