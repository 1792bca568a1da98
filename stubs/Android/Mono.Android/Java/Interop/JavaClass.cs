// Stand-in for the Java side of the bound libraries: small C# replacements of the Java classes the binding code calls, by JNI type name.
using System.Reflection;
using Android.Runtime;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("AndroidX.StandIn")]

namespace Java.Interop
{
    /// <summary>A Java method of a replacement: gets the receiver (null when static) and the arguments as managed values.</summary>
    internal delegate object JavaMethod(object self, object[] args);

    /// <summary>
    /// The replacements, by JNI class name and then by "name.(signature)". A call goes to the
    /// replacement of the class the binding names, or of the nearest Java superclass that has
    /// the member; any other call into Java throws NotSupportedException naming the method.
    /// Replacements reach the app's overrides as Java would, through <see cref="Call"/>.
    /// </summary>
    internal static partial class JavaClass
    {
        static readonly Dictionary<string, Dictionary<string, JavaMethod>> classes = new Dictionary<string, Dictionary<string, JavaMethod>>();
        static readonly Dictionary<(Type, string), MethodInfo> overrides = new Dictionary<(Type, string), MethodInfo>();

        static JavaClass()
        {
            Define("java/lang/Object", "equals.(Ljava/lang/Object;)Z", (self, a) => ReferenceEquals(self, a[0]));
            Define("java/lang/Object", "hashCode.()I", (self, a) => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(self));
            DefineAdobeTarget();
            DefineStickyHeaders();
        }

        static void Define(string className, string member, JavaMethod method)
        {
            if (!classes.TryGetValue(className, out var members))
                classes[className] = members = new Dictionary<string, JavaMethod>();
            members[member] = method;
        }

        public static unsafe object Invoke(JniPeerMembers members, string encodedMember, object self, JniArgumentValue* parameters)
        {
            if (!TryFind(members, encodedMember, out var method))
                throw new NotSupportedException($"The Android stand-in does not run the Java method {members.JniPeerTypeName}.{encodedMember}.");
            var signature = encodedMember.Substring(encodedMember.IndexOf('.') + 1);
            var args = new List<object>();
            for (int i = 1, n = 0; i < signature.Length && signature[i] != ')'; i++, n++)
            {
                var array = signature[i] == '[';
                while (signature[i] == '[')
                    i++;
                var v = parameters[n];
                args.Add(array ? JniHandles.Get(v.l) : signature[i] switch { 'Z' => v.z, 'I' or 'B' or 'C' or 'S' => v.i, 'J' => v.j, _ => JniHandles.Get(v.l) });
                if (signature[i] == 'L')
                    i = signature.IndexOf(';', i);
            }
            return method(self, args.ToArray());
        }

        public static unsafe JniObjectReference InvokeObject(JniPeerMembers members, string encodedMember, object self, JniArgumentValue* parameters) =>
            new JniObjectReference(JniHandles.NewLocal(Invoke(members, encodedMember, self, parameters)));

        /// <summary>Runs the replacement's member on self when its Java class has one (for the stand-in's own Java-backed members).</summary>
        public static bool TryInvoke(IJavaPeerable self, string encodedMember, out object result, params object[] args)
        {
            result = null;
            if (!TryFind(self.JniPeerMembers, encodedMember, out var method))
                return false;
            result = method(self, args);
            return true;
        }

        static bool TryFind(JniPeerMembers members, string encodedMember, out JavaMethod method)
        {
            method = null;
            if (classes.TryGetValue(members.JniPeerTypeName, out var own) && own.TryGetValue(encodedMember, out method))
                return true;
            for (var type = members.ManagedPeerType; type != null; type = type.BaseType)
                if (type.GetCustomAttribute<RegisterAttribute>(false)?.Name is string name && classes.TryGetValue(name, out var declared) && declared.TryGetValue(encodedMember, out method))
                    return true;
            return false;
        }

        /// <summary>
        /// Java's virtual call of a method on a managed peer: runs the managed member bound to
        /// that Java method (the app's override when there is one).
        /// </summary>
        public static object Call(object self, string name, string signature, params object[] args)
        {
            MethodInfo target;
            lock (overrides)
                if (!overrides.TryGetValue((self.GetType(), name + "." + signature), out target))
                {
                    for (var type = self.GetType(); type != null && target == null; type = type.BaseType)
                        target = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                            .FirstOrDefault(m => m.GetCustomAttribute<RegisterAttribute>(false) is RegisterAttribute r && r.Name == name && r.Signature == signature);
                    overrides[(self.GetType(), name + "." + signature)] = target;
                }
            if (target == null)
                throw new NotSupportedException($"The Android stand-in finds no member bound to the Java method {self.GetType().FullName}.{name}{signature}.");
            return target.Invoke(self, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }
}
