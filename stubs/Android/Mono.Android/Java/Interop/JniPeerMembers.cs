// Stand-in for Java.Interop's peer members of Android for .NET: calls into Java run on the stand-in's replacements of those Java classes.
using System.Runtime.InteropServices;

namespace Java.Interop
{
    public partial interface IJavaPeerable : IDisposable
    {
        JniPeerMembers JniPeerMembers { get; }

        JniObjectReference PeerReference { get; }
    }

    public partial struct JniObjectReference
    {
        public JniObjectReference(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; }
    }

    [StructLayout(LayoutKind.Explicit)]
    public partial struct JniArgumentValue
    {
        [FieldOffset(0)] internal bool z;
        [FieldOffset(0)] internal int i;
        [FieldOffset(0)] internal long j;
        [FieldOffset(0)] internal IntPtr l;

        public JniArgumentValue(bool value) : this() => z = value;

        public JniArgumentValue(int value) : this() => i = value;

        public JniArgumentValue(IntPtr value) : this() => l = value;

        public JniArgumentValue(IJavaPeerable value) : this() => l = value == null ? IntPtr.Zero : value.PeerReference.Handle;
    }

    /// <summary>A Java class by its JNI name; its handle maps back to it.</summary>
    public sealed partial class JniType
    {
        static readonly Dictionary<string, JniType> types = new Dictionary<string, JniType>();

        JniType(string name)
        {
            Name = name;
            PeerReference = new JniObjectReference(JniHandles.NewLocal(this));
        }

        public string Name { get; }

        public JniObjectReference PeerReference { get; }

        internal static JniType Of(string name)
        {
            lock (types)
                return types.TryGetValue(name, out var type) ? type : types[name] = new JniType(name);
        }
    }

    public partial class JniPeerMembers
    {
        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
        {
            JniPeerTypeName = jniPeerTypeName;
            ManagedPeerType = managedPeerType;
            InstanceMethods = new JniInstanceMethods(this);
            StaticMethods = new JniStaticMethods(this);
            StaticFields = new JniStaticFields(this);
        }

        public string JniPeerTypeName { get; }

        public Type ManagedPeerType { get; }

        public JniType JniPeerType => JniType.Of(JniPeerTypeName);

        public JniInstanceMethods InstanceMethods { get; }

        public JniStaticMethods StaticMethods { get; }

        public JniStaticFields StaticFields { get; }

        public sealed partial class JniInstanceMethods
        {
            readonly JniPeerMembers members;

            internal JniInstanceMethods(JniPeerMembers members) => this.members = members;

            /// <summary>
            /// Java.Interop resolves the encoded member through JNI and calls the Java method; this
            /// stub instead gives the members, the encoded name, the target and the argument
            /// pointer to JavaClass.Invoke, and the typed variants cast its result.
            /// </summary>
            public unsafe void InvokeVirtualVoidMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => JavaClass.Invoke(members, encodedMember, self, parameters);

            public unsafe int InvokeVirtualInt32Method(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => (int)JavaClass.Invoke(members, encodedMember, self, parameters);

            public unsafe bool InvokeVirtualBooleanMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => (bool)JavaClass.Invoke(members, encodedMember, self, parameters);

            public unsafe JniObjectReference InvokeVirtualObjectMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => JavaClass.InvokeObject(members, encodedMember, self, parameters);

            public unsafe JniObjectReference InvokeAbstractObjectMethod(string encodedMember, IJavaPeerable self, JniArgumentValue* parameters) => JavaClass.InvokeObject(members, encodedMember, self, parameters);
        }

        public sealed partial class JniStaticMethods
        {
            readonly JniPeerMembers members;

            internal JniStaticMethods(JniPeerMembers members) => this.members = members;

            public unsafe void InvokeVoidMethod(string encodedMember, JniArgumentValue* parameters) => JavaClass.Invoke(members, encodedMember, null, parameters);

            public unsafe int InvokeInt32Method(string encodedMember, JniArgumentValue* parameters) => (int)JavaClass.Invoke(members, encodedMember, null, parameters);

            public unsafe JniObjectReference InvokeObjectMethod(string encodedMember, JniArgumentValue* parameters) => JavaClass.InvokeObject(members, encodedMember, null, parameters);
        }

        public sealed partial class JniStaticFields
        {
            readonly JniPeerMembers members;

            internal JniStaticFields(JniPeerMembers members) => this.members = members;

            /// <summary>
            /// A static field is read through JavaClass.InvokeObject like a method call, with no
            /// target and no arguments, where Java.Interop reads the field through JNI.
            /// </summary>
            public unsafe JniObjectReference GetObjectValue(string encodedMember) => JavaClass.InvokeObject(members, encodedMember, null, null);
        }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor, AllowMultiple = false)]
    public sealed partial class ExportAttribute : Attribute
    {
        public ExportAttribute()
        {
        }
    }
}
